/*
 * Hides the navigation bar and takes its view model from the binding context. It starts the view
 * model's connection timer while the page is visible and stops it when the page is hidden. It also
 * swallows the hardware back button. Its base class is the local ContentPage, so the base calls
 * also activate the view model.
 */
using SellaNia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectingDevicePage : ContentPage
    {
        private ConnectingDeviceViewModel viewModel;

        public ConnectingDevicePage()
        {
            this.InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The view model is cached here so the appearing and disappearing overrides can reach
            // the timer methods.
            this.viewModel = this.BindingContext as ConnectingDeviceViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.viewModel.StartConnectionTimer();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            this.viewModel.StopConnectionTimer();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the back button does nothing on this
            // page.
            return true;
        }
    }
}

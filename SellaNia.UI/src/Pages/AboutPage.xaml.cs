/*
 * Code-behind for the About screen: whenever its binding context is set, it keeps the view model
 * and binds the container background and terms label colour to hex theme values from that context,
 * and it resets the view model's isAlreadyPresented flag each time the page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SellaNia.ViewModels;
using SellaNia.Models;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        /// <summary>
        /// An expression-bodied property, so each access creates a new converter; the two bindings
        /// below get separate instances.
        /// </summary>
        HexToColorConverter HexToColorConverter => new HexToColorConverter();
        private AboutViewModel viewModel;
        public AboutPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.isAlreadyPresented = false;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A context of any other type yields null here.
            viewModel = BindingContext as AboutViewModel;
            ApplyThemeBindings();
        }

        void ApplyThemeBindings()
        {
            // Paths resolve against the binding context, so Theme is read from the view model and
            // the hex strings are converted to colours.
            slMainContainer.SetBinding(BackgroundColorProperty, new Binding { Path = "Theme.AboutScreenBackground", Converter = HexToColorConverter });
            lbTermsAndPrivacyPolicy.SetBinding(Label.TextColorProperty, new Binding { Path = "Theme.AboutTermsTextColor", Converter = HexToColorConverter });
        }
    }
}

/*
 * Code-behind for a device details page that keeps a typed reference to its binding context and
 * rebuilds one bound delete button in the toolbar each time the page appears.
 */
using SellaNia.ViewModels;
using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms.Xaml;
using SellaNia.UI.CustomControls;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceDetailsPage : ContentPage
    {
        DeviceDetailsViewModel viewModel;

        public DeviceDetailsPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cast gives null when the context is some other type.
            viewModel = BindingContext as DeviceDetailsViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitToolbar();
        }

        void InitToolbar()
        {
            // Clearing first stops each later appearance from adding a duplicate button.
            ToolbarItems.Clear();
            var deleteButton = new ToolbarItem();
            // nameof only produces the property name as a binding path, so this works even while
            // viewModel is null.
            deleteButton.SetBinding(MenuItem.IconProperty, nameof(viewModel.DeleteDeviceIcon));
            deleteButton.SetBinding(MenuItem.CommandProperty, nameof(viewModel.DeleteDevicePageCommand));
            ToolbarItems.Add(deleteButton);
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page that lists devices. It takes its view model from the
 * binding context, and each time the page appears it rebuilds the add-device toolbar button and
 * reloads the list. A selected list item is passed to the view model to show its details, so a
 * DevicesListViewModel must be the binding context before the page appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SellaNia.ViewModels;
using SellaNia.Localization;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DevicesListPage : ContentPage
    {
        DevicesListViewModel viewModel;

        public DevicesListPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The as cast leaves viewModel null when the binding context is some other type.
            viewModel = BindingContext as DevicesListViewModel;
        }

        void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var listView = (ListView)sender;
            // The selection event also fires when the selection is cleared, and this check skips
            // that case.
            if (listView.SelectedItem != null)
            {
                viewModel.ShowDeviceDetails((DeviceItemViewModel)listView.SelectedItem);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitToolbar();
            viewModel.GetDevicesList();
        }

        void InitToolbar()
        {
            // Clearing first keeps repeated appearances from stacking duplicate buttons.
            ToolbarItems.Clear();
            var addDeviceBtn = new ToolbarItem();
            // Both bindings resolve against the page's binding context by property name.
            addDeviceBtn.SetBinding(MenuItem.IconProperty, nameof(viewModel.AddNewDeviceIcon));
            addDeviceBtn.SetBinding(MenuItem.CommandProperty, nameof(viewModel.AddDeviceCommand));
            ToolbarItems.Add(addDeviceBtn);
        }
    }
}

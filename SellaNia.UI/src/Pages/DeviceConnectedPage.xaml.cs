using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SellaNia.UI.Pages
{
    /// <summary>
    /// Last step of connecting a device: says the device is connected, and offers to go through
    /// the tutorial again or to finish (the view model's RepeatCommand and DoneCommand). Like the
    /// tutorial and connecting pages before it, it shows no navigation bar.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceConnectedPage : ContentPage
    {
        public DeviceConnectedPage()
        {
            this.InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}

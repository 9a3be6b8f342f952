/*
 * Holds the id, title and image for one row in the devices list.
 */
using ReactiveUI.Fody.Helpers;
using SellaNia.Services;
using SellaNia.ViewModels.Infrastructure;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    public class DeviceItemViewModel : CoreViewModel
    {
        [Reactive] public string DeviceId { get; set; }
        [Reactive] public string AssetTitle { get; set; }
        [Reactive] public ImageSource DeviceImage { get; set; }

        public DeviceItemViewModel(ICoreServices services) : base(services)
        {
        }
    }
}

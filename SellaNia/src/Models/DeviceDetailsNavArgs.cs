/*
 * Carries an asset title, a device id and a device image.
 */
using Xamarin.Forms;

namespace SellaNia.Models
{
    public class DeviceDetailsNavArgs
    {
        public string AssetTitle { get; set; }
        public string DeviceId { get; set; }
        public ImageSource DeviceImage { get; set; }
    }
}

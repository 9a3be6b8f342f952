/*
 * Extends the Sensor contract with display data: a sensor icon, a unit icon, flags for showing the
 * unit or its icon, and a theme.
 */
using SellaNia.Themes;
using ZentaTro.SellaNia.API.Contracts;
using Xamarin.Forms;

namespace SellaNia.Models
{
    public class SensorDetail: Sensor
    {
        public ImageSource SensorIcon { get; set; }
        public bool IsUnitIconVisible { get; set; }

        public bool IsUnitVisible { get; set; }

        public ImageSource SensorUnitIcon { get; set; }

        public ITheme Theme { get; set; }
    }
}

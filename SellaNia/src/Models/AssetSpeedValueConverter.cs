/*
 * One-way converter that formats a speed, taken as kilometres per hour, as a whole number in the
 * user's unit. Convert first unboxes the value as double and, if that fails, retries as int. Any
 * other type throws from the second attempt.
 */
using ZENLANIX;
using SellaNia.Localization;
using SellaNia.Settings;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SellaNia.Models
{
    public class AssetSpeedValueConverter : IValueConverter
    {
        private ISellaNiaStrings Strings { get; set; }
        private IUserSettings UserSettings { get; set; }

        public AssetSpeedValueConverter() { }

        public AssetSpeedValueConverter(ISellaNiaStrings strings, IUserSettings userSettings)
        {
            this.Strings = strings;
            this.UserSettings = userSettings;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnString = string.Empty;
            try
            {
                // Unboxing needs the exact type, so a boxed int throws here and is handled by the
                // catch.
                var speedD = (double)value;

                // Distance serves only as a km-to-miles conversion: a speed in km/h is treated as
                // kilometres, so TotalMiles gives mph. For example, 100 becomes 62 after F0
                // rounding.
                var speed = Distance.FromKilometers(speedD);
                returnString = this.UserSettings.IsMetric ? speedD.ToString("F0") : speed.TotalMiles.ToString("F0");
            }
            catch (Exception ex)
            {
                try
                {
                    var speedI = (int)value;

                    var speed = Distance.FromKilometers(speedI);
                    returnString = this.UserSettings.IsMetric ? speedI.ToString("F0") : speed.TotalMiles.ToString("F0");
                }
                catch (Exception ex2)
                {
                    throw ex2;
                }

            }
            return returnString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("");
        }
    }
}

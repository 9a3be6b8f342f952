/*
 * One-way converter that ignores the bound value and returns a localized speed unit label. It
 * gives kilometres per hour when the user's settings are metric and miles per hour otherwise.
 */
using SellaNia.Localization;
using SellaNia.Settings;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SellaNia.Models
{
    public class AssetSpeedUnitConverter : IValueConverter
    {
        private ISellaNiaStrings Strings { get; set; }
        private IUserSettings UserSettings { get; set; }

        public AssetSpeedUnitConverter() { }

        public AssetSpeedUnitConverter(ISellaNiaStrings strings, IUserSettings userSettings)
        {
            this.Strings = strings;
            this.UserSettings = userSettings;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnString = string.Empty;
            try
            {
                // Reads both Strings and UserSettings, so the converter needs the two-argument
                // constructor. An instance from the parameterless one has neither set.
                returnString = this.UserSettings.IsMetric ? this.Strings.KilometerPerHour : this.Strings.MilePerHour;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return returnString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("");
        }
    }
}

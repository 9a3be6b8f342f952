/*
 * One-way converter from a hex colour string to a Xamarin.Forms Color. Null, empty, whitespace or
 * non-string input returns a parameterless new Color() instead of parsing. Exceptions from parsing
 * are rethrown.
 */
using System;
using Xamarin.Forms;
using System.Globalization;

namespace SellaNia.Models
{
    public class HexToColorConverter : IValueConverter
    {
        public HexToColorConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color returnString = new Color();

            try
            {
                var hexColorCode = (value as string);
                if (!string.IsNullOrWhiteSpace(hexColorCode))
                {
                    returnString = Color.FromHex(hexColorCode);
                }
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

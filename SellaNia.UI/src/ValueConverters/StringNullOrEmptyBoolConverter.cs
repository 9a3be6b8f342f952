/*
 * Turns a value into a bool that is true only for a string with at least one non-whitespace
 * character.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SellaNia.UI.ValueConverters
{
    public class StringNullOrEmptyBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value becomes null through the as cast, so it gives false, and " " also
            // gives false.
            return !string.IsNullOrWhiteSpace(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}

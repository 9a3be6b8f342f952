/*
 * Picks the map style from a bool binding value. True gives MapType.Hybrid and false gives
 * MapType.Street.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace SellaNia.UI.ValueConverters
{
    public class MapTypeConverter : IValueConverter
    {
        public MapTypeConverter()
        {
        }


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is cast straight to bool, so a null or non-bool value throws here.
            return (bool)value ? MapType.Hybrid : MapType.Street;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack always throws, so this converter can only map from the bool to the map
            // type.
            throw new NotImplementedException("");
        }
    }
}

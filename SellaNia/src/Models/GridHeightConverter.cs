/*
 * One-way converter that maps a bool to a grid row or column size. True gives Auto, so content
 * sizes itself. False or null gives zero, so the row collapses. A value of any other type throws
 * ArgumentException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SellaNia.Models
{
	public class GridHeightConverter : IValueConverter
	{
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (object.Equals(value, null))
                return new GridLength(0);

            bool myValue = false;
            if (value.GetType() == typeof(bool))
                myValue = (bool)value;
            else
                throw new ArgumentException("Value is not a Bool");

            if (myValue)
                return GridLength.Auto;
            else
                return new GridLength(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}

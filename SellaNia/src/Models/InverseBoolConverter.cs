/*
 * One-way converter that returns the negation of a bool or nullable bool. Null input returns
 * false, so a missing value behaves like true. Any other type throws ArgumentException, whose
 * message names date types although the check is for bools.
 */
using System;
using Xamarin.Forms;
using System.Globalization;

namespace SellaNia.Models
{
	public class InverseBoolConverter : IValueConverter
    {
        public InverseBoolConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool myValue = false;

            try
            {
                if (value != null)
                {
                    bool boolValue;
                    var type = value.GetType();
                    if (type == typeof(bool))
                        boolValue = (bool)value;
                    else if (type == typeof(bool?))
                        boolValue = ((bool?)value).Value;
                    else
                        throw new ArgumentException("Value is not a DateTime or DateTimeOffset");

                    // For example, true gives false and false gives true.
                    myValue = !boolValue;

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return myValue;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("");
        }
    }
}

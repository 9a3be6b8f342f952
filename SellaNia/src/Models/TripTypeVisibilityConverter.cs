/*
 * One-way converter that returns false only for the Private trip type. It returns true for
 * everything else, including null and non-enum values, so bound content shows unless the trip is
 * private.
 */
using ZentaTro.SellaNia.API.Contracts.Enums;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SellaNia.Models
{
    public class TripTypeVisibilityConverter : IValueConverter
    {
        public TripTypeVisibilityConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TripTypeEnum && (TripTypeEnum)value == TripTypeEnum.Private)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

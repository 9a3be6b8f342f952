/*
 * One-way converter that casts the bound value to a file path string and returns an ImageSource
 * for that file. A non-string value fails the cast, and the exception is rethrown to the binding.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SellaNia.Models
{
    public class AssetPictureConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource fileImage = null;

            try
            {
                fileImage = ImageSource.FromFile((string)value);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return fileImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("");
        }
    }
}

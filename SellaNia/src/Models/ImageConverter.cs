/*
 * One-way converter that loads an ImageSource from a file path string. Null, empty, whitespace or
 * non-string input gives null. Any exception while loading is caught and also gives null, so the
 * binding does not fail.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SellaNia.Models
{
    public class ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource image = null;

            try
            {
                var imagePath = (value as string);
                if (!string.IsNullOrWhiteSpace(imagePath))
                {
                    image = ImageSource.FromFile(imagePath);
                }
            }
            catch (Exception ex)
            {

                image = null;
            }

            return image;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("");
        }

      
    }
}

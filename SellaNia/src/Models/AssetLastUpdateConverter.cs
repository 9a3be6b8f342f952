/*
 * One-way Xamarin.Forms converter that turns a date value into display text. Convert takes a
 * DateTime or DateTimeOffset and converts a DateTimeOffset to UTC first. It then adds the local
 * zone's UTC offset for that date and formats the result. A null value gives an empty string, and
 * any other type throws ArgumentException. ConvertBack is not supported.
 */
using SellaNia.Localization;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SellaNia.Models
{
    public class AssetLastUpdateConverter : IValueConverter
    {
        /// <summary>
        /// Twelve-hour time with an AM/PM marker, a bar, then abbreviated month, day and four-digit
        /// year. Month names follow the current culture.
        /// </summary>
        private const String DEFAULT_DATETIME_FORMAT = "hh:mm tt | MMM dd, yyyy";

        private ISellaNiaStrings Strings { get; set; }


        public AssetLastUpdateConverter() { }

        public AssetLastUpdateConverter(ISellaNiaStrings strings)
        {
            this.Strings = strings;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnString = String.Empty;
            try
            {
                if (value != null)
                {
                    DateTime dateDate;
                    var type = value.GetType();
                    if (type == typeof(DateTime))
                        dateDate = (DateTime)value;
                    else if (type == typeof(DateTimeOffset))
                        dateDate = ((DateTimeOffset)value).UtcDateTime;
                    else if (type == typeof(DateTime?))
                        dateDate = ((DateTime?)value).Value;
                    else if (type == typeof(DateTimeOffset?))
                        dateDate = ((DateTimeOffset?)value).Value.UtcDateTime;
                    else
                        throw new ArgumentException("Value is not a DateTime or DateTimeOffset");

                    // DateTime.MinValue marks "no date" and shows Strings.NA. The parameterless
                    // constructor leaves Strings null, so the text then comes from the resources
                    // that Strings is filled from.
                    if (dateDate != DateTime.MinValue)
                    {
                        // The offset is taken for this date, so daylight saving at that date
                        // applies. For example, 12:00 treated as UTC with a +02:00 local offset
                        // shows 02:00 PM.
                        TimeSpan timeZoneOffset = TimeZoneInfo.Local.GetUtcOffset(dateDate);
                        returnString = dateDate.Add(timeZoneOffset).ToString(DEFAULT_DATETIME_FORMAT);
                    }
                    else
                    {
                        returnString = Strings?.NA ?? Localization.Impl.Resources.SellaNiaStrings.NA;
                    }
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

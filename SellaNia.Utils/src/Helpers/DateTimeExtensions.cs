using System;

namespace SellaNia.Utils.Helpers
{
    /// <summary>
    /// Date and time texts of the breadcrumb list, in the current culture.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// e.g. "02:05 PM".
        /// </summary>
        public static string To12hTimeFormat(this DateTime dateTime)
        {
            return dateTime.ToString("hh:mm tt");
        }

        /// <summary>
        /// e.g. "Mar 07, 2024".
        /// </summary>
        public static string ToDefaultDateFormat(this DateTime dateTime)
        {
            return dateTime.ToString("MMM dd, yyyy");
        }
    }
}

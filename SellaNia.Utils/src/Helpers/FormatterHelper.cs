using System.Globalization;

namespace SellaNia.Utils.Helpers
{
    /// <summary>
    /// Number texts of the trip and breadcrumb screens.
    /// </summary>
    public static class FormatterHelper
    {
        /// <summary>
        /// Whole hours and minutes, e.g. 3,900 s gives "1h 05m"; leftover seconds are dropped.
        /// </summary>
        public static string GetTotalHoursAndMinutes(int seconds)
        {
            return $"{seconds / 3600}h {seconds % 3600 / 60:D2}m";
        }

        /// <summary>
        /// The value rounded to the given number of decimals, in the current culture, e.g. 1.5
        /// with 2 decimals gives "1.50".
        /// </summary>
        public static string GetDecimalValue(this double value, int decimals)
        {
            return value.ToString("F" + decimals, CultureInfo.CurrentCulture);
        }

        public static string GetDecimalValue(this decimal value, int decimals)
        {
            return value.ToString("F" + decimals, CultureInfo.CurrentCulture);
        }
    }
}

using System;

namespace SellaNia.Utils.Helpers
{
    /// <summary>
    /// Unit conversions for display.
    /// </summary>
    public static class ConverterHelper
    {
        private const double KilometersPerMile = 1.609344;

        /// <summary>
        /// Kilometres (or km/h) as whole miles (or mph), e.g. 100 gives 62.
        /// </summary>
        public static int GetMilesFromKm(int km)
        {
            return (int)Math.Round(km / KilometersPerMile);
        }
    }
}

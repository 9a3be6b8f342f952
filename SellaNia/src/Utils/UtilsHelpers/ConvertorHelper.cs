/*
 * Converts a fuel economy given in kilometres per litre into litres per 100 km or into miles per
 * gallon, scaled by a multiplier factor.
 */
namespace SellaNia.Utils.UtilsHelpers
{
    public static class ConvertorHelper
    {
        public static decimal ConvertFuelEconomyValue(this decimal value, bool isDefaultDistanceMetric, decimal fuelConsumptionMultiplierFactor)
        {
            if (!isDefaultDistanceMetric)
            {
                return ConvertFuelEconomyValueToImperial(value, fuelConsumptionMultiplierFactor);
            }
            // The metric path multiplies without checking the factor, so a factor of 0 gives 0;
            // for example, 12.5 km/L with a factor of 1 gives 8 L/100 km.
            return (100 / value) * fuelConsumptionMultiplierFactor;
        }
        
        public static decimal ConvertFuelEconomyValueToImperial(decimal value, decimal multiplier)
        {
            // The multiplier is applied only at the L/100 km step; for example, 10 km/L becomes 10
            // L/100 km and then 23.52 mpg.
            return ConvertLPKToMPG(ConvertKPLToLPK(value, multiplier));
        }

        public static decimal ConvertKPLToLPK(decimal value, decimal multiplier = 1)
        {
            //liters per 100 km = 100 / kilometres per litre
            decimal returnValue = 100 / value;
            // A value of zero throws DivideByZeroException on the division above; a multiplier of
            // zero or less is ignored rather than zeroing the result.
            if (multiplier > 0)
            {
                return returnValue * multiplier;
            }
            return returnValue;
        }

        public static decimal ConvertLPKToMPG(decimal value, decimal multiplier = 1)
        {
            // 235.215 divided by litres per 100 km gives US miles per gallon.
            decimal returnValue = 235.215M / value;
            if (multiplier > 0)
            {
                return returnValue * multiplier;
            }
            return returnValue;
        }
    }
}

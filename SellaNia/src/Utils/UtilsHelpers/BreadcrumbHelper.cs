/*
 * Builds display strings for a trip: its breadcrumb status, power take-off state, distance, fuel
 * economy and idling share. The distance and fuel methods read values from an AssetTrip, convert
 * them according to the metric flag, and format the number with FormatterHelper.GetDecimalValue
 * using a fixed number of decimals. The fuel figure itself is converted by
 * ConvertorHelper.ConvertFuelEconomyValue. Localized units and labels come from the
 * ISellaNiaStrings instance passed in.
 */
using System;

using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using SellaNia.Localization;
using SellaNia.Utils.Helpers;

namespace SellaNia.Utils.UtilsHelpers
{
	public static class BreadcrumbHelper
	{
		public static string GetStatusText(BreadcrumSnapshotStatusEnum status, ISellaNiaStrings strings)
		{
			switch (status)
			{
				case BreadcrumSnapshotStatusEnum.Cornering:
					return strings.Cornering;
				case BreadcrumSnapshotStatusEnum.Crash:
					return strings.Crash;
				case BreadcrumSnapshotStatusEnum.HarshBreaking:
					return strings.HarshBreaking;
				case BreadcrumSnapshotStatusEnum.Idling:
					return strings.Idling;
				case BreadcrumSnapshotStatusEnum.Moving:
					return strings.Moving;
				case BreadcrumSnapshotStatusEnum.PrivateTrip:
					return strings.PrivateTrip;
				case BreadcrumSnapshotStatusEnum.Racing:
					return strings.Racing;
				case BreadcrumSnapshotStatusEnum.RapidAcceleration:
					return strings.RapidAcceleration;
				case BreadcrumSnapshotStatusEnum.Speeding:
					return strings.Speeding;
				case BreadcrumSnapshotStatusEnum.Stopped:
					return strings.Stopped;
			}

			// Unlisted statuses return the literal "N/A" rather than the localized strings.NA
			// text.
			return "N/A";
		}

		public static string GetPTODescription(bool? isPTO, ISellaNiaStrings strings)
		{
			// A null flag yields an empty string; true or false yields the localized "PTO: On" or
			// "PTO: Off".
			if (!isPTO.HasValue)
			{
				return string.Empty;
			}
			return $"{strings.PTO}: {(isPTO == true ? strings.On : strings.Off)}";
		}

		public static string GetDistanceValueText(AssetTrip tripData, bool isMetric, ISellaNiaStrings strings)
		{
			var currentDistanceInMeters = tripData.TotalDistanceInMeters;
			if(isMetric)
			{
				// Zero returns "0" with a space before the unit, while the formatted branch places
				// the unit directly after the number.
				if(currentDistanceInMeters == 0)
				{
					return $"0 {strings.Km}";
				}
				// For example, 12,345 m becomes 12.345 km, which is formatted with two decimals.
				var kmConverted = (currentDistanceInMeters / 1000d);
				return $"{FormatterHelper.GetDecimalValue(kmConverted, 2)}{strings.Km}";
			}
			else
			{
				if (currentDistanceInMeters == 0)
				{
					return $"0 {strings.Mi}";
				}
				// 1,609.344 m is one international mile, so 16,093.44 m gives 10 mi.
				double currentDistanceInMiles = currentDistanceInMeters / 1609.344;
			    return $"{FormatterHelper.GetDecimalValue(currentDistanceInMiles, 2)}{strings.Mi}";
			}
		}

		public static string GetFuelValueText(AssetTrip tripData, bool isMetric, ISellaNiaStrings strings)
		{
            // Only a positive economy is converted; null or zero gives N/A, which also keeps the
            // 100 / value step in ConvertorHelper from dividing by zero.
            if(tripData.FuelEconomy.HasValue && tripData.FuelEconomy.Value > 0)
				return GetFuelEconomyFromValue(tripData.FuelEconomy.Value, isMetric, strings, tripData.FuelConsumptionMultiplierFactor);

			return strings.NA;
		}
        
        public static string GetFuelEconomyFromValue(decimal value, bool isMetric, ISellaNiaStrings strings, decimal fuelConsumptionMultiplierFactor)
	    {
	        var unitForFuelEconomy = isMetric ? strings.FuelEconomyMetricUnit : strings.Mpg;
            return $"{FormatterHelper.GetDecimalValue(ConvertorHelper.ConvertFuelEconomyValue(value, isMetric, fuelConsumptionMultiplierFactor),1)}{unitForFuelEconomy}";
        }       

		public static string GetIdlingValueText(AssetTrip tripData)
		{
			var totalIdlingTimeInSeconds = tripData.TotalIdlingTimeInSeconds;
			// Zero idling returns early without needing timestamps; if either timestamp is missing
			// the result is also 0%.
			if (totalIdlingTimeInSeconds == 0)
			{
				return "0%";
			}

			long totalDuration = 0;

			if (tripData.EndPoint.LocalTimeStamp.HasValue && tripData.StartPoint.LocalTimeStamp.HasValue)
			{
				totalDuration = tripData.EndPoint.LocalTimeStamp.Value.Ticks - tripData.StartPoint.LocalTimeStamp.Value.Ticks;
			}
			else
			{
				return "0%";
			}

			var tripTimeSpan = TimeSpan.FromTicks(totalDuration);
			// For example, 600 s of idling in a one-hour trip gives 600 / 3600 * 100 = 16.67,
			// which the "{0:0}" format rounds to "17%".
			var percentValue = (totalIdlingTimeInSeconds / tripTimeSpan.TotalSeconds * 100);

			return $"{String.Format("{0:0}", percentValue)}%";
		}
	}
}

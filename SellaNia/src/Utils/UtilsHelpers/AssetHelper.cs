/*
 * Turns asset and sensor contract objects from the API into local data objects, and turns asset
 * statuses and odometer readings into display text and icons. ToData copies an asset field by
 * field, flattening its address and odometer engine into plain columns. ToSensorsData maps each
 * sensor through the sensor ToData overload, passing the owning asset's id so every sensor row
 * links back to its asset. The status text and status icon methods group their cases the same way,
 * so both offline values share one label and one icon. Localized strings arrive as an
 * ISellaNiaStrings argument rather than from shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SellaNia.Data.DataObjects;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using SellaNia.Localization;
using Xamarin.Forms;

namespace SellaNia.Utils.UtilsHelpers
{
	public static class AssetHelper
	{
		public static AssetDbo ToData(this AssetDto asset)
		{
			// Address and OdometerEngine may be null: a null address leaves the four location
			// columns null, while a null engine gives an odometer of 0 and a non-metric flag.
			return new AssetDbo()
			{
				ID = asset.AssetId,
				Direction = asset.Direction,
				SpeedMI = asset.SpeedMI,
				Status = asset.Status,
				ResourceId = asset.ResourceId,
				ResourceDescription = asset.ResourceDescription,
				LastUpdated = asset.LastUpdated,
				LastKnownLatitude = asset.LastKnownLatitude,
				LastKnownLongitude = asset.LastKnownLongitude,
				Description = asset.Description,
				ImageName = asset.ImageName,
				ImageData = asset.ImageData,
				Street = asset.Address?.Street,
				City = asset.Address?.City,
				Province = asset.Address?.ProvinceCode,
				Country = asset.Address?.CountryCode,
				Odometer = asset.OdometerEngine?.Odometer ?? 0,
				IsOdometerMetric = asset.OdometerEngine?.IsOdometerMetric ?? false,
				TypeDescription = asset.TypeDescription,
				GPSOdometer = asset.GPSOdometer,
				OperatingHours = asset.OperatingHours,
				DeviceType = asset.DeviceType
			};
		}

	    public static string GetOdometerLocalized(long odometerInMeters, bool isMetric, ISellaNiaStrings strings)
	    {
            // Integer division truncates before rounding, so 1,999 m becomes 1 km, not 2.
            var odometerValueInKM = odometerInMeters / 1000; 
            if (isMetric)
            {
                return string.Format("{0} ", Math.Round((double)odometerValueInKM)) + strings.Km;
            }
	        else
	        {
	            // Miles come from the already truncated kilometres, so 160,934 m becomes 160 km
	            // and then 99.42, shown as 99 mi rather than 100.
	            double odometerInMiles = odometerValueInKM / 1.60934;
	            return string.Format("{0} ", Math.Round(odometerInMiles)) + strings.Mi;
	        }
	    }

        public static List<SensorDbo> ToSensorsData(this AssetDto asset)
		{
			// Returns null rather than an empty list when there are no sensors, so callers must
			// null-check the result; Sensors itself must not be null.
			if (asset.Sensors.Count == 0)
			{
				return null;
			}

			return asset.Sensors.Select(x => x.ToData(asset.AssetId)).ToList();
		}

		/// <summary>
		/// The asset id is passed in because the sensor object does not carry its owner.
		/// </summary>
		public static SensorDbo ToData(this Sensor sensor, Guid assetId)
		{
			return new SensorDbo
			{
				ID = sensor.SensorId,
				AssetId = assetId,
				Description = sensor.Description,
				Type = sensor.Type,
				SensorValue = sensor.SensorValue,
				SensorUnitID = sensor.SensorUnitID,
				SensorValueDescription = sensor.SensorValueDescription,
				SensorValueDescriptionImperial = sensor.SensorValueDescriptionImperial,
				Unit = sensor.Unit
			};
		}

		public static string GetAssetStatusText(AssetStatusEnum assetStatus, ISellaNiaStrings iSellaNiaStrings)
		{
			switch (assetStatus)
			{
				case AssetStatusEnum.OnlineLifeCycle:
					return iSellaNiaStrings.Online;
				case AssetStatusEnum.Offline:
				case AssetStatusEnum.OfflineLifeCycle:
					return iSellaNiaStrings.Offline;
				case AssetStatusEnum.ParkedLifeCycle:
					return iSellaNiaStrings.Parked;
				case AssetStatusEnum.CrashEvent:
					return iSellaNiaStrings.Crash;
				case AssetStatusEnum.PanicEvent:
					return iSellaNiaStrings.Panic;
				case AssetStatusEnum.SatelliteOnlyLifeCycle:
					return iSellaNiaStrings.Satellite;
				case AssetStatusEnum.PrivateTrip:
					return iSellaNiaStrings.PrivateTrip;
			}

			// Any status without a case above, including values added to the enum later, falls
			// back to the localized N/A text.
			return iSellaNiaStrings.NA;
		}

		public static ImageSource GetAssetStatusIcon(AssetStatusEnum assetStatus)
		{
			switch (assetStatus)
			{
				case AssetStatusEnum.OnlineLifeCycle:
					return ImageSource.FromFile("ic_asset_online");
				case AssetStatusEnum.Offline:
				case AssetStatusEnum.OfflineLifeCycle:
					return ImageSource.FromFile("ic_asset_status_offline");
				case AssetStatusEnum.ParkedLifeCycle:
					return ImageSource.FromFile("ic_asset_status_parked");
				case AssetStatusEnum.CrashEvent:
					return ImageSource.FromFile("ic_crash_red");
				case AssetStatusEnum.PanicEvent:
					return ImageSource.FromFile("ic_asset_status_panic");
				case AssetStatusEnum.SatelliteOnlyLifeCycle:
					return ImageSource.FromFile("ic_asset_status_satellite");
				case AssetStatusEnum.PrivateTrip:
					// Private trips show the contact avatar icon instead of a status icon.
					return ImageSource.FromFile("ic_contact_avatar");
				default:
					return ImageSource.FromFile("ic_asset_status_unknown");
			}
		}
	}
}

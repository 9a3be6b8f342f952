/*
 * Keeps the map on a followed asset. A null asset ends following, while a selected asset pin turns
 * following on. Following animates the camera over two seconds at the current zoom and moves the
 * highlight circle. Any other selection clears the marker animation.
 */
using System;
using SellaNia.Data.DataObjects;
using SellaNia.UI.Controllers;
using Xamarin.Forms.GoogleMaps;

namespace SellaNia.UI.Helpers.FCGoogleMapHelpers
{
	public static class FCGoogleMapFollow
	{
		public static void FollowAsset(this FCGoogleMap fcGoogleMap, AssetDbo mapItem, int mapItemType)
		{
			// Following Asset or No Asset
			if (mapItem == null)
			{
				fcGoogleMap.IsFollowingAsset = false;

				if (mapItemType == (int)MapItemTypeDbo.Asset)
				{
					fcGoogleMap.ClearMarkerAnimation();
				}
				return;
			}

			var selectedMapItem = fcGoogleMap.SelectedPin?.Tag as MapItemDetailDbo;

			if (fcGoogleMap.SelectedPin != null && selectedMapItem?.MapItemType == (int)MapItemTypeDbo.Asset)
			{
				// This is true only on the first call after following was off; that call centres
				// the camera but leaves the pin where it is.
				var newFollowingAsset = !fcGoogleMap.IsFollowingAsset;
				fcGoogleMap.IsFollowingAsset = true;

				// An asset with no last known position leaves the pin and camera where they are.
				if (!mapItem.LastKnownLatitude.HasValue || !mapItem.LastKnownLongitude.HasValue)
				{
					return;
				}
				var newFollowingAssetPosition = new Position(mapItem.LastKnownLatitude.Value, mapItem.LastKnownLongitude.Value);
				// Later calls move the pin only when the asset's Description equals the selected
				// item's.
				if (!newFollowingAsset && mapItem.Description == selectedMapItem.Description)
				{
					fcGoogleMap.SelectedPin.Position = newFollowingAssetPosition;
				}
				var newCameraPosition = new CameraPosition(fcGoogleMap.SelectedPin.Position, fcGoogleMap.CurrentCameraZoom);
				fcGoogleMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(newCameraPosition), new TimeSpan(0, 0, 2));
				fcGoogleMap.RepositionMarkerAnimation(newFollowingAssetPosition);
			}
			else
			{
				fcGoogleMap.ClearMarkerAnimation();
			}
		}
	}
}

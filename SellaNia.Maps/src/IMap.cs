/*
 * Declares what a map control offers the code that drives it: item and polygon lists, the sliding
 * panel's old and new states, camera readings, pins and a tile image callback, display toggles,
 * lookup of pins and shapes by Guid, selection, marker and shape updates, camera moves, and the
 * viewport, camera-idle, pin-click and map-click events. The interface carries no behaviour of its
 * own; implementers supply it all.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DK.SlidingPanel.Interface;
using SellaNia.Data.DataObjects;
using Xamarin.Forms.GoogleMaps;

namespace SellaNia.Maps
{
	public interface IMap
	{
		List<MapItemDbo> MapItemList { get; set; }

		List<PolygonMapItemDbo> PolygonMapItemList { get; set; }

		/// <summary>
		/// Read-only through the interface; the previous and current panel states are exposed as a
		/// pair.
		/// </summary>
		SlidingPanelState OldPanelState { get; }

		SlidingPanelState NewPanelState { get; }

		double CurrentCameraLat { get; }

		double CurrentCameraLng { get; }

		double CurrentCameraZoom { get; }

		/// <summary>
		/// The callback is settable, so the tile image source can be assigned from outside; it
		/// receives three integers and completes with a byte array.
		/// </summary>
		Func<int, int, int, Task<byte[]>> TileImageAsync { get; set; }

		IList<Pin> MapPins { get; }

		#region Show/Hide Map features

		bool IsShowPoi { get; set; }

		bool IsShowLabel { get; set; }

		bool IsShowPatchMaps { get; set; }

		bool IsNavigatingAway { get; set; }

		void ShowPin(Guid poiId);

		void HidePin(Guid poiId);

		#endregion

		#region Retrieve Pin
		Pin GetPin(Guid pinId);

		Polygon GetPolygon(Guid id);

		Polyline GetPolyline(Guid id);

		Bounds GetPolyItemBounds(Guid id);

		void TogglePatchMaps();

		/// <summary>
		/// The target is typed object; forceVisible stays false unless a caller passes true.
		/// </summary>
		void TogglePolyline(object p, bool forceVisible = false);

		void ToggleAllPolygons();

		bool IsMapItem(Guid mapItemId);

		bool IsPolyMapItem(Guid mapItemId);

		void TogglePolygon(object p, bool forceVisible = false);

		#endregion

		#region ViewPort

		ViewPort CurrentViewPort { get; set; }

		event EventHandler<ViewPortChangedEventArgs> ViewPortChanged;

		event EventHandler<CameraIdledEventArgs> WhenCameraIdled;

		event EventHandler<PinClickedEventArgs> WhenPinClicked;

		event EventHandler<MapClickedEventArgs> WhenMapClicked;

		List<Guid> GetPinsMarkerIDs();

		/// <summary>
		/// Both selection calls complete with a bool rather than finishing without a result, so
		/// callers can await an outcome.
		/// </summary>
		Task<bool> ClearSelectedPin();

		Task<bool> SelectPin(Guid mapItemId);

		bool SelectShapeIfExists(Guid polygonMapItemId);

		void AddMarker(MapItemDetailDbo marker, object imageService);

		void RemoveMarker(MapItemDetailDbo mapItem);

		/// <summary>
		/// forceUpdate stays false unless a caller passes true.
		/// </summary>
		void UpdateMarkers(List<MapItemDetailDbo> newMarkers, object imageService, Guid selectedMarkerID, bool forceUpdate = false);

		Task<bool> SetLastSelectedPinZIndex();

		void AddShape(PolygonMapItemDbo polygonMapItem);

		void UpdateShape(PolygonMapItemDbo oldOne, PolygonMapItemDbo newOne);

		void RemoveAllShapes();

		void DrawPatchMaps();

		bool IsReloadPolygonMapItemsRunning { get; set; }

		void AddBuffer(PoiDbo poiDetail);

		void ClearBuffer();

		void AddAssetMarkerAnimation(AssetDbo assetDbo);
		void AddPoiMarkerAnimation(PoiDbo poiDbo);
		void ClearMarkerAnimation();
		void TransitionMarkerAnimationState(AssetDbo assetDetail, int oldState, int newState);
		void ClearAllUpdatedMarkersExceptSelected(List<MapItemDetailDbo> refreshedMapItems, bool isPerformFullMapRefresh = false);
		void FollowSelectedAsset(AssetDbo mapItem, int mapItemType);
		Task RefreshCameraPosition();
		/// <summary>
		/// When the caller omits them, zoom is 19 and the move is animated; UpdateCameraAsync
		/// instead fits a Bounds, with 50 as its default padding.
		/// </summary>
		Task UpdateCamera(double lat, double lng, double zoom = 19d, bool animate = true);

		Task UpdateCameraAsync(Bounds bounds, int padding = 50);

		Task DropLocationPin(object sender, double lat, double lng, string addressOverride = "");

		void InvokeViewPortChanged(object sender, ViewPortChangedEventArgs args);

		ViewPortChangedEventArgs GetViewPortChangedEventArgs(double centerLatitude, double centerLongitude, double zoom,
			double latitudeDegrees, double longitudeDegrees);

		#endregion
	}
}

/*
 * Wraps a Google map control so the app can show items as pins, draw WKT shapes as polygons and
 * polylines, draw POI buffer circles, add a patch-map tile layer and report selection and viewport
 * changes through its own events. Pins built here carry a MapItemDetailDbo as Tag and add that
 * item to MapItemList, and most lookups match on its ID. Selection flows from SelectPin or a tap
 * into the library's SelectedPin, whose change handler removes dropped pins, restores shape styles
 * and raises SelectedAssetChanged. Camera idling turns the visible region into
 * ViewPortChangedEventArgs, and lockMarkers guards edits to Pins made from different paths.
 */
using System;
using ReactiveUI;
using System.Reactive.Linq;
using SellaNia.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Point = Xamarin.Forms.Point;
using Position = Xamarin.Forms.GoogleMaps.Position;
using Xamarin.Forms;
using Polygon = Xamarin.Forms.GoogleMaps.Polygon;
using Polyline = Xamarin.Forms.GoogleMaps.Polyline;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.CrossPlatformTintedImage.Abstractions;
using DK.SlidingPanel.Interface;
using Xamarin.Forms.GoogleMaps;
using SellaNia.Settings;
using Wkx;
using SellaNia.UI.Helpers;
using System.IO;
using SellaNia.Maps;
using SellaNia.UI.Helpers.FCGoogleMapHelpers;
using SellaNia.Localization;
using SellaNia.Identity;
using SellaNia.Data.DataObjects;

namespace SellaNia.UI.Controllers
{
    public class FCGoogleMap : Map, IMap
    {
        /// <summary>
        /// Backing flag for IsReloadPolygonMapItemsRunning; nothing else in this class reads or
        /// writes it.
        /// </summary>
        bool _reloadPolygonMapItemsRunning { get; set; }
        /// <summary>
        /// TransitionMarkerAnimationState rebuilds the marker animation only when a state change
        /// moves into or out of this list. For example, 0 to 3 keeps the animation and 3 to 5
        /// rebuilds it.
        /// </summary>
        public static List<int> StaticAnimationStatusList = new List<int>
        {
            0,
            3,
            7
        };
        DateTime _lastSelectedPinTime = DateTime.MinValue;


        /// <summary>
        /// Supplies tile image bytes for the patch-map layer. DrawPatchMaps calls it with zoom
        /// first, then y, then x, so an implementation must accept that order. It must be set
        /// before DrawPatchMaps runs.
        /// </summary>
        public Func<int, int, int, Task<byte[]>> TileImageAsync { get; set; }

        private const string DEFAULT_BUFFER_STROKECOLOR = "#FFF7C373";
        private const string DEFAULT_BUFFER_FILLCOLOR = "#4DF7C373";
        /// <summary>
        /// AddBuffer divides the visible region's radius by this to get the smallest buffer worth
        /// drawing.
        /// </summary>
        private const int DEFAULT_MINIMUMB_RADIUS_SCALE_FOR_POI_BUFFER = 10;
        private const double FEET_TO_METER_CONVERSION_RATIO = 0.3048;
        private const double DEFAULT_BUFFER_COLOR_ALPHA = 0.2;

        /// <summary>
        /// Z index for unselected pins. Selection code resets every pin above zero to this value
        /// before raising the chosen pin to 999, so only one pin sits on top.
        /// </summary>
        private const int DEFAULT_PIN_Z_INDEX = 0;
        private const int DEFAULT_SELECTED_PIN_Z_INDEX = 999;

        /// <summary>
        /// Becomes true after ProcessSelectedPin handles a non-null selection and false after a
        /// deselection or ClearSelectedPin. It gates deselection on a map tap and suppresses
        /// viewport events in FCGoogleMap_CameraIdled.
        /// </summary>
        bool _isSelectedPin;

        /// <summary>
        /// Shape currently drawn in its selected style. ResetUnselectedPolygon restores it and
        /// clears this before another shape is styled.
        /// </summary>
        PolygonMapItemDbo _lastSelectedPolygon;
        /// <summary>
        /// Pin handled by the last ProcessSelectedPin call. It is kept after deselection so
        /// SetLastSelectedPinZIndex and the panel-maximize path can reuse it.
        /// </summary>
        Pin _lastSelectedPin;

        /// <summary>
        /// Pin placed by DropLocationPin. DropLocationPin clears the previous one before placing a
        /// new one, and selection changes remove it.
        /// </summary>
        Pin _droppedLocationPin;

        /// <summary>
        /// Zoom of the last viewport built by GetViewPortChangedEventArgs.
        /// </summary>
        double _currentZoomLevel;

        /// <summary>
        /// Current patch-map tile layer, kept so it can be removed before a new one is added or
        /// when patch maps are turned off.
        /// </summary>
        TileLayer patchMapTile;

        /// <summary>
        /// Guards changes to Pins made by selection handlers, marker updates and dropped-pin code.
        /// Monitor locks are re-entrant, so nested use on one thread doesn't block.
        /// </summary>
        readonly object lockMarkers = new object();

        /// <summary>
        /// Every SelectedPinChanged sets both flags to whether a pin is selected.
        /// FCGoogleMap_CameraIdled reads them to let viewport events through while a pin is
        /// selected.
        /// </summary>
        public bool IsFollowingAsset;
        public bool IsNonAssetMarkerSelected;

        public event EventHandler<ViewPortChangedEventArgs> ViewPortChanged;
        public event EventHandler<SelectedAssetChangedEventArgs> SelectedAssetChanged;
        public event EventHandler<PinClickedEventArgs> WhenPinClicked;
        public event EventHandler<CameraIdledEventArgs> WhenCameraIdled;
        public event EventHandler<MapClickedEventArgs> WhenMapClicked;

        /// <summary>
        /// Panel states are set from outside. FCGoogleMap_CameraIdled copies NewPanelState into
        /// OldPanelState whenever the new state is Shown, so FCGoogleMap_SelectedPinChanged can
        /// detect a Shown-to-Maximized move.
        /// </summary>
        public SlidingPanelState OldPanelState { get; set; }
        public SlidingPanelState NewPanelState { get; set; }
        public double CurrentCameraLat { get { return CameraPosition.Target.Latitude; } }

        public double CurrentCameraLng { get { return CameraPosition.Target.Longitude; } }

        public double CurrentCameraZoom { get { return CameraPosition.Zoom; } }

        /// <summary>
        /// Updated from the position of each CameraMoving event.
        /// </summary>
        public double DynamicCameraZoom { get; set; }

        /// <summary>
        /// Decides whether new POI pins are visible, and whether TogglePolygon and TogglePolyline
        /// draw shapes and make them clickable. Changing it restyles nothing already on the map
        /// until those methods are called again.
        /// </summary>
        public bool IsShowPoi { get; set; }

        /// <summary>
        /// When true, non-cluster marker icons get their Description drawn in through
        /// AddLabelToImage. Clusters, and all markers when it is false, are only resized.
        /// </summary>
        public bool IsShowLabel { get; set; }

        public bool IsShowPatchMaps { get; set; }

        public bool IsNavigatingAway { get; set; }

        public IList<Pin> MapPins { get; set; }

        /// <summary>
        /// Items behind the pins. UpdateMarkers diffs against it by ID, and the selection handler
        /// looks the selected item up here, so a pin raises SelectedAssetChanged only if its ID has
        /// an entry in this list.
        /// </summary>
        public List<MapItemDbo> MapItemList { get; set; } = new List<MapItemDbo>();

        /// <summary>
        /// Shape items added by AddShape; SelectShapeIfExists(Guid) looks shapes up here.
        /// </summary>
        public List<PolygonMapItemDbo> PolygonMapItemList { get; set; } = new List<PolygonMapItemDbo>();

        public IDisposable RefreshTimer { get; set; }

        /// <summary>
        /// FCGoogleMap_CameraIdled compares each new viewport against this. This class reads it but
        /// never assigns it.
        /// </summary>
        public SellaNia.Maps.ViewPort CurrentViewPort { get; set; }
        public bool IsReloadPolygonMapItemsRunning { get => _reloadPolygonMapItemsRunning; set => _reloadPolygonMapItemsRunning = value; }
        public readonly object MarkerAnimationLock = new object();

        public FCGoogleMap()
        {
            // Zoom buttons are hidden, so zoom comes only from gestures and camera updates.
            UiSettings.ZoomControlsEnabled = false;

            CameraMoveStarted += FCGoogleMap_CameraMoveStarted;
            CameraIdled += FCGoogleMap_CameraIdled;
            SelectedPinChanged += FCGoogleMap_SelectedPinChanged;
            MapLongClicked += FCGoogleMap_MapLongClicked;
            PinClicked += FCGoogleMap_PinClicked;
            // A tap on the map while a pin is selected and the panel is Shown first awaits the
            // deselection, so WhenMapClicked subscribers run after SelectedPin is null.
            MapClicked += async (sender, e) =>
            {
                if (_isSelectedPin && NewPanelState == SlidingPanelState.Shown)
                {
                    await ClearSelectedPin();
                }
                WhenMapClicked?.Invoke(sender, e);
            };
            CameraMoving += (sender, e) =>
            {
                DynamicCameraZoom = e.Position.Zoom;
            };
            SetupObservables();
        }

        private void SetupObservables()
        {
            // WhenAnyValue emits the current Pins value first and then each new value of the
            // property, so MapPins always points at the map's pin collection.
            this.WhenAnyValue(x => x.Pins)
                .Subscribe(x =>
                {
                    MapPins = x;
                });
        }

        /// <summary>
        /// Expects every pin's Tag to be a MapItemDetailDbo. A pin with another tag type fails the
        /// cast, and a null tag fails when its ID is read.
        /// </summary>
        public List<System.Guid> GetPinsMarkerIDs()
        {
            var ids = new List<System.Guid>();
            foreach (var p in Pins)
            {
                ids.Add(((MapItemDetailDbo)p?.Tag).ID);
            }
            return ids;
        }

        /// <summary>
        /// The work is queued to the main thread, and the returned task completes only when that
        /// work runs, so awaiting callers resume after SelectedPin is null. The catch covers only a
        /// failure to queue, which yields false.
        /// </summary>
        public async Task<bool> ClearSelectedPin()
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    SelectedPin = null;
                    _isSelectedPin = false;
                    tcs.TrySetResult(true);
                });
            }
            catch (Exception ex)
            {
                tcs.TrySetResult(false);
                var ext = new Dictionary<string, string>
                {
                    { "Method", "ClearSelectedPin" },
                    { "Info", "Something went wrong when trying to deselect a marker from map"}
                };
                ex.LogException(ext);
            }
            return await tcs.Task;
        }

        /// <summary>
        /// Returns true only when a pin tagged with the ID exists and has a native object, checked
        /// both before queuing and again inside the main-thread action. On success, earlier top
        /// pins drop to the default z index, the match rises to 999, and setting SelectedPin raises
        /// SelectedPinChanged. Example: with pin A at z 999 and B at z 0, SelectPin(B's ID) leaves
        /// A at 0 and B at 999.
        /// </summary>
        public async Task<bool> SelectPin(System.Guid mapItemId)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            // Early check off the main thread. A missing pin, or one without a native object,
            // returns false without queuing anything.
            var matchedPin = GetPins().FirstOrDefault(x =>
            {
                var detailDbo = x.Tag as MapItemDetailDbo;
                if (detailDbo == null)
                {
                    return false;
                }
                return detailDbo.ID == mapItemId;
            });
            if (matchedPin != null && matchedPin.NativeObject != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        lock (lockMarkers)
                        {
                            // The lookup repeats under lockMarkers because Pins can change between
                            // the first check and this queued action.
                            matchedPin = Pins.FirstOrDefault(x =>
                            {
                                var detailDbo = x.Tag as MapItemDetailDbo;
                                if (detailDbo == null)
                                {
                                    return false;
                                }
                                return detailDbo.ID == mapItemId;
                            });
                            if (matchedPin != null && matchedPin.NativeObject != null)
                            {
                                foreach (var pin in Pins.Where(x => x.ZIndex > 0))
                                {
                                    pin.ZIndex = DEFAULT_PIN_Z_INDEX;
                                }
                                matchedPin.ZIndex = DEFAULT_SELECTED_PIN_Z_INDEX;
                                SelectedPin = Pins.FirstOrDefault(x =>
                                {
                                    var detailDbo = x.Tag as MapItemDetailDbo;
                                    if (detailDbo == null)
                                    {
                                        return false;
                                    }
                                    return detailDbo.ID == mapItemId;
                                });

                                tcs.TrySetResult(true);
                            }
                            else
                            {
                                tcs.TrySetResult(false);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        tcs.TrySetResult(false);
                        var ext = new Dictionary<string, string>
                        {
                            { "Method", "SelectPin" },
                            { "Info", "Something went wrong when trying to select a marker on map"}
                        };
                        ex.LogException(ext);
                    }
                });
            }
            else
            {
                tcs.TrySetResult(false);
            }
            return await tcs.Task;
        }

        /// <summary>
        /// Prefers the current SelectedPin and falls back to the last selected one. It completes
        /// with true unless the main-thread action throws, and with no pin it changes nothing.
        /// </summary>
        public async Task<bool> SetLastSelectedPinZIndex()
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    var selectedPin = SelectedPin != null ? SelectedPin : _lastSelectedPin;
                    if (selectedPin != null)
                    {
                        lock (lockMarkers)
                        {
                            foreach (var pin in Pins.Where(x => x.ZIndex > 0))
                            {
                                pin.ZIndex = DEFAULT_PIN_Z_INDEX;
                            }
                        }
                        selectedPin.ZIndex = DEFAULT_SELECTED_PIN_Z_INDEX;
                    }
                    tcs.TrySetResult(true);
                }
                catch (Exception ex)
                {
                    tcs.TrySetResult(false);
                    var ext = new Dictionary<string, string>
                    {
                        { "Method", "SetLastSelectedPinZIndex" }
                    };
                    ex.LogException(ext);
                }
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Looks the ID up in PolygonMapItemList. An unknown ID reaches the overload as null and
        /// returns false.
        /// </summary>
        public bool SelectShapeIfExists(System.Guid polygonMapItemId)
        {
            try
            {
                var pgon = PolygonMapItemList.FirstOrDefault(x => x.ID == polygonMapItemId);
                return SelectShapeIfExists(pgon);
            }
            catch (Exception ex)
            {
                var ext = new Dictionary<string, string>
                {
                    { "Method", "SelectShapeIfExists" },
                    { "Info", "Something went wrong when trying to select a poi shape on map"}
                };
                ex.LogException(ext);
                return false;
            }
        }

        public bool SelectShapeIfExists(PolygonMapItemDbo polygonMapItem)
        {
            if (polygonMapItem != null)
            {
                // Selection goes through FCGoogleMap_ShapeClicked, the same path as a tap on the
                // shape.
                FCGoogleMap_ShapeClicked(this, EventArgs.Empty, polygonMapItem);
                return true;
            }
            return false;
        }

        public void RemoveAllShapes()
        {
            PolygonMapItemList?.Clear();
            Polygons.Clear();
            Polylines.Clear();
        }

        /// <summary>
        /// The old geometry type decides which collection is searched. Every shape tagged with the
        /// old ID (one per part of a multi-geometry) is removed before the new one is added.
        /// </summary>
        public void UpdateShape(PolygonMapItemDbo oldOne, PolygonMapItemDbo newOne)
        {
            PolygonMapItemList.Remove(oldOne);
            var geoData = oldOne?.Geodata;
            if (!string.IsNullOrWhiteSpace(geoData))
            {
                var dataGeo = Geometry.Deserialize<WktSerializer>(geoData);
                switch (dataGeo?.GeometryType)
                {
                    case GeometryType.Polygon:
                    case GeometryType.MultiPolygon:
                        foreach (var polygon in Polygons.Where(x => (x.Tag as PolygonMapItemDbo)?.ID == oldOne.ID).ToList())
                        {
                            Polygons.Remove(polygon);
                        }
                        break;
                    case GeometryType.LineString:
                    case GeometryType.MultiLineString:
                        foreach (var polyline in Polylines.Where(x => (x.Tag as PolygonMapItemDbo)?.ID == oldOne.ID).ToList())
                        {
                            Polylines.Remove(polyline);
                        }
                        break;
                }
            }
            // When the old item has no geodata, nothing is removed from the map. The new shape is
            // still added, and the old item still leaves PolygonMapItemList.
            AddShape(newOne);
        }

        /// <summary>
        /// The item joins PolygonMapItemList before parsing, so it stays listed even when parsing
        /// fails. Any failure is logged and rethrown to the caller.
        /// </summary>
        public void AddShape(PolygonMapItemDbo polygonMapItem)
        {
            PolygonMapItemList?.Add(polygonMapItem);
            try
            {
                var geoData = polygonMapItem?.Geodata;
                if (!string.IsNullOrWhiteSpace(geoData))
                {
                    var dataGeo = Geometry.Deserialize<WktSerializer>(polygonMapItem?.Geodata);
                    switch (dataGeo?.GeometryType)
                    {
                        case GeometryType.Polygon:
                        case GeometryType.MultiPolygon:
                            // A multi-geometry yields one map shape per part. All parts share the
                            // same Tag and click handler, so tapping any part selects the whole
                            // item.
                            var polygons = ParseGeodataToPolygons(geoData, dataGeo);
                            foreach (var pgon in polygons)
                            {
                                pgon.StrokeWidth = polygonMapItem.Thickness;
                                pgon.Tag = polygonMapItem;
                                // Applies the current IsShowPoi state before the shape is added,
                                // so hidden shapes start transparent and unclickable.
                                TogglePolygon(pgon);
                                pgon.Clicked += (sender, e) =>
                                {
                                    SelectShapeIfExists(polygonMapItem);
                                };
                                Polygons.Add(pgon);
                            }
                            break;
                        case GeometryType.LineString:
                        case GeometryType.MultiLineString:
                            var polylines = ParseGeodataToPolylines(geoData, dataGeo);
                            foreach (var pyln in polylines)
                            {
                                pyln.StrokeWidth = polygonMapItem.Thickness;
                                pyln.Tag = polygonMapItem;
                                TogglePolyline(pyln);
                                pyln.Clicked += (sender, e) =>
                                {
                                    SelectShapeIfExists(polygonMapItem);
                                };
                                Polylines.Add(pyln);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                var ext = new Dictionary<string, string>
                {
                    { "Method", "AddShape" },
                    { "Info", "Something went wrong when trying to add a shape on map"}
                };
                ex.LogException(ext);
                throw ex;
            }
        }

        public void AddAssetMarkerAnimation(AssetDbo selecteAssetDbo)
        {
            // A null asset is ignored.
            if (selecteAssetDbo != null)
                FCGoogleMapAnimation.CreateAssetMarkerAnimation(this, selecteAssetDbo);
        }

        public void AddPoiMarkerAnimation(PoiDbo selectePoiDbo)
        {
            if (selectePoiDbo != null)
                FCGoogleMapAnimation.CreatePoiMarkerAnimation(this, selectePoiDbo);
        }

        public void ClearMarkerAnimation()
        {
            FCGoogleMapAnimation.RemoveMarkerAnimation(this);
            FCGoogleMapAnimation.RemoveAnimationCircleFromMap(this);
        }

        public void RecreateMarkerAnimation()
        {
            // Makes the same two removal calls as ClearMarkerAnimation.
            FCGoogleMapAnimation.RemoveMarkerAnimation(this);
            FCGoogleMapAnimation.RemoveAnimationCircleFromMap(this);
        }

        /// <summary>
        /// Rebuilds the animation only when the state changes across membership in
        /// StaticAnimationStatusList. Example: 0 and 7 are both in the list, so a change from 0 to
        /// 7 does nothing. A change from 7 to 2 leaves the list, so the old animation is cleared
        /// and a new one is built for assetDetail.
        /// </summary>
        public void TransitionMarkerAnimationState(AssetDbo assetDetail, int oldState, int newState)
        {
            if (oldState != newState)
            {
                var oldIncluded = StaticAnimationStatusList.Contains(oldState);
                var newIncluded = StaticAnimationStatusList.Contains(newState);
                if (oldIncluded != newIncluded)
                {
                    ClearMarkerAnimation();
                    AddAssetMarkerAnimation(assetDetail);
                }
            }
        }

        /// <summary>
        /// Reconciles the map with newMarkers by ID under lockMarkers. Known items update when
        /// forced or when shouldUpdateMarker reports a change, and unknown ones are added. Listed
        /// items missing from newMarkers are removed unless they are the selected item or a dropped
        /// marker. Example: the map holds A, B and dropped D, newMarkers holds A and C, and B is
        /// selected; A may update, C is added, and B and D stay. An exception silently ends the
        /// pass, and earlier changes stay in place.
        /// </summary>
        public void UpdateMarkers(List<MapItemDetailDbo> newMarkers, object imageService, System.Guid selectedMarkerID, bool forceUpdate = false)
        {
            lock (lockMarkers)
            {
                try
                {
                    foreach (var newMarker in newMarkers)
                    {
                        var marker = MapItemList.Where(i => i.ID == newMarker.ID).FirstOrDefault();
                        if (marker != null)
                        {
                            if (forceUpdate || this.shouldUpdateMarker(newMarker, (MapItemDetailDbo)marker))
                            {
                                UpdateMarker(newMarker, (MapItemDetailDbo)marker, imageService);
                            }
                        }
                        else
                        {
                            AddMarker(newMarker, imageService);
                        }
                    }
                    // Removals are collected first because removing from MapItemList while
                    // enumerating it would throw.
                    List<MapItemDbo> markersToRemove = new List<MapItemDbo>();
                    foreach (var oItem in MapItemList)
                    {
                        var newItem = newMarkers.Where(i => i.ID == oItem.ID).FirstOrDefault();
                        if (newItem == null
                          && selectedMarkerID != oItem.ID
                          && oItem.MapItemType != (int)MapItemTypeDbo.DroppedMarker)
                        {
                            markersToRemove.Add(oItem);
                        }
                    }
                    foreach (var markerToRemove in markersToRemove)
                    {
                        RemoveMarker((MapItemDetailDbo)markerToRemove);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// POI items never update. Other non-cluster items update on a newer LastUpdated or a
        /// changed Description or ImageInfo. Clusters update on a changed image, description, icon
        /// size or position. Example: a cluster moving from latitude 1.0 to 1.1 updates, while a
        /// non-cluster moving the same way without a newer LastUpdated does not.
        /// </summary>
        bool shouldUpdateMarker(MapItemDetailDbo newMarker, MapItemDetailDbo oldMarker)
        {
            // POI shape markers never change so no need to update (not even icons)
            if (newMarker.MapItemType == (int)MapItemTypeDbo.Poi)
            {
                return false;
            }
            if (newMarker.MapItemType != (int)MapItemTypeDbo.Cluster)
            {
                return newMarker.LastUpdated > oldMarker.LastUpdated
                    || newMarker.Description != oldMarker.Description
                    || newMarker.ImageInfo != oldMarker.ImageInfo;
            }
            return newMarker.ImageInfo != oldMarker.ImageInfo
                || newMarker.Description != oldMarker.Description
                || newMarker.IconSize != oldMarker.IconSize
                || newMarker.LastKnownLatitude != oldMarker.LastKnownLatitude
                || newMarker.LastKnownLongitude != oldMarker.LastKnownLongitude;
        }

        /// <summary>
        /// Swaps the list entry first, then changes the existing pin in place rather than replacing
        /// it. If no pin carries the ID, the outer catch logs the failure and the list keeps the
        /// new entry. An icon that fails to decode leaves the pin's previous icon.
        /// </summary>
        public void UpdateMarker(MapItemDetailDbo newMarker, MapItemDetailDbo oldMarker, object imageService)
        {
            MapItemList.Remove(oldMarker);
            MapItemList.Add(newMarker);
            try
            {
                Stream streamToUse = null;
                // The label is drawn into the icon only for non-cluster items while IsShowLabel is
                // on; every other case only resizes the stream.
                if (IsShowLabel)
                {
                    if (newMarker.MapItemType == (int)MapItemTypeDbo.Cluster)
                    {
                        streamToUse = FCGoogleMapImage.ResizeImage(newMarker.ImageStream, (ImageService)imageService);
                    }
                    else
                    {
                        streamToUse = ((ImageService)imageService).AddLabelToImage(newMarker.ImageStream, newMarker.Description);
                    }

                }
                else
                {
                    streamToUse = FCGoogleMapImage.ResizeImage(newMarker.ImageStream, (ImageService)imageService);
                }
                var marker = Pins.FirstOrDefault(p => ((p.Tag as MapItemDetailDbo)?.ID == newMarker.ID));
                marker.Tag = newMarker;
                marker.Label = string.Empty;
                // Missing coordinates become 0, 0.
                marker.Position = new Position(newMarker.LastKnownLatitude.GetValueOrDefault(), newMarker.LastKnownLongitude.GetValueOrDefault());
                // The 0.5, 0.5 anchor centres the icon image on the item's position.
                marker.Anchor = new Point(0.5, 0.5);
                try
                {
                    if (streamToUse != null && streamToUse.Length > 0)
                    {
                        try
                        {
                            marker.Icon = BitmapDescriptorFactory.FromStream(streamToUse);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.LogException();
                }
            }
            catch (Exception ex)
            {
                var ext = new Dictionary<string, string>
                {
                    { "Method", "UpdateMarker" },
                    { "Info", "Something went wrong when trying to update a marker"}
                };
                ex.LogException(ext);
            }
        }

        /// <summary>
        /// The item is listed before the pin is built, so a failure after this point leaves it in
        /// MapItemList without a pin. A failed icon decode only leaves the pin without the custom
        /// icon.
        /// </summary>
        public void AddMarker(MapItemDetailDbo marker, object imageService)
        {
            MapItemList?.Add(marker);
            try
            {
                Stream streamToUse = null;
                if (IsShowLabel)
                {
                    if (marker.MapItemType == (int)MapItemTypeDbo.Cluster)
                    {
                        streamToUse = FCGoogleMapImage.ResizeImage(marker.ImageStream, (ImageService)imageService);
                    }
                    else
                    {
                        streamToUse = ((ImageService)imageService).AddLabelToImage(marker.ImageStream, marker.Description);
                    }
                }
                else
                {
                    streamToUse = FCGoogleMapImage.ResizeImage(marker.ImageStream, (ImageService)imageService);
                }
                // POI markers show while POIs are shown (see IsPinVisible).
                var newPin = new Pin
                {
                    IsVisible = IsPinVisible(marker),
                    Tag = marker,
                    Label = string.Empty,
                    Position = new Position(marker.LastKnownLatitude.GetValueOrDefault(), marker.LastKnownLongitude.GetValueOrDefault()),
                    Anchor = new Point(0.5, 0.5)
                };
                try
                {
                    if (streamToUse != null && streamToUse.Length > 0)
                    {
                        try
                        {
                            newPin.Icon = BitmapDescriptorFactory.FromStream(streamToUse);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    Pins.Add(newPin);
                }
                catch (Exception ex)
                {
                    ex.LogException();
                }
            }
            catch (Exception ex)
            {
                var ext = new Dictionary<string, string>
                {
                    { "Method", "AddMarker" },
                    { "Info", "Something went wrong when trying to add a marker on map"}
                };
                ex.LogException(ext);
            }
        }

        /// <summary>
        /// Removes both the list entry and the pin with the same ID; a null marker is ignored. Pins
        /// without a MapItemDetailDbo tag never match, because the ID is known to be non-null
        /// inside this block.
        /// </summary>
        public void RemoveMarker(MapItemDetailDbo marker)
        {
            var currentMapItemId = marker?.ID;
            if (currentMapItemId != null)
            {
                var toRemove = MapItemList.FirstOrDefault(x => x.ID == currentMapItemId);
                if (toRemove != null)
                {
                    MapItemList.Remove(toRemove);
                }
                var newPin = Pins.FirstOrDefault(x =>
                {
                    var detail = x.Tag as MapItemDetailDbo;
                    if (detail == null)
                    {
                        return currentMapItemId == null;
                    }
                    return detail.ID == currentMapItemId;
                });
                if (newPin != null)
                {
                    try
                    {
                        Pins.Remove(newPin);
                    }
                    catch (Exception ex)
                    {
                        var ext = new Dictionary<string, string>
                        {
                            { "Method", "RemoveMarker" },
                            { "Info", "Something went wrong when trying to remove a marker from map"}
                        };
                        ex.LogException(ext);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a circle only when the POI buffer exceeds a tenth of the visible region's radius.
        /// Example: a 5,000 m radius gives a minimum of 500, so a buffer of 300 is skipped and one
        /// of 800 is drawn, as 800 m if metric or 243.84 m if in feet. The comparison uses the raw
        /// buffer number before unit conversion.
        /// </summary>
        public void AddBuffer(PoiDbo poiDetail)
        {
            if (poiDetail != null)
            {
                var bufferRadiusMinimum = VisibleRegion.Radius.Meters / DEFAULT_MINIMUMB_RADIUS_SCALE_FOR_POI_BUFFER;
                int poiBuffer = poiDetail.Buffer;
                if (poiBuffer > bufferRadiusMinimum)
                {
                    var radius = poiDetail.IsBufferMetric ? Distance.FromMeters(poiBuffer) : Distance.FromMeters(poiBuffer * FEET_TO_METER_CONVERSION_RATIO);
                    var strokeColor = ColorHelper.ParseColor(poiDetail.BufferFillColorInt);
                    // The stroke uses the parsed buffer colour, and the fill is the same colour
                    // with its alpha scaled by 0.2.
                    var fillColor = strokeColor.MultiplyAlpha(DEFAULT_BUFFER_COLOR_ALPHA);
                    var circle = new Circle
                    {
                        Radius = radius,
                        StrokeColor = strokeColor,
                        FillColor = fillColor,
                        StrokeWidth = poiDetail.BufferLineWeight,
                        Center = new Position(poiDetail.Latitude, poiDetail.Longitude)
                    };
                    Circles.Add(circle);
                }
            }
        }

        public void ClearBuffer()
        {
            // Clears every circle in Circles, not only those added by AddBuffer.
            Circles.Clear();
        }

        /// <summary>
        /// A full refresh drops every pin and replaces MapItemList with a new empty list, including
        /// the selected and dropped items. Otherwise the helpers receive the pins, the list, the
        /// refreshed items and the currently selected item.
        /// </summary>
        public void ClearAllUpdatedMarkersExceptSelected(List<MapItemDetailDbo> refreshedMapItems, bool _isFullMapRefreshRequired = false)
        {
            if (_isFullMapRefreshRequired)
            {
                Pins.Clear();
                MapItemList = new List<MapItemDbo>();
                return;
            }
            var selectedMapItem = SelectedPin?.Tag as MapItemDetailDbo;
            MapMarkerUpdateHelper.ClearOutdatedPinData(Pins, MapItemList, refreshedMapItems, selectedMapItem);
            MapMarkerUpdateHelper.ClearOutdatedMapItemsData(Pins, MapItemList);
        }

        public async Task RefreshCameraPosition()
        {
            // Re-applies the current camera target and zoom without animation.
            await UpdateCamera(CurrentCameraLat, CurrentCameraLng, CurrentCameraZoom, false);
        }

        /// <summary>
        /// Defaults to zoom 19 with a one-second animation; passing false for animate moves the
        /// camera at once.
        /// </summary>
        public async Task UpdateCamera(double lat, double lng, double zoom = 19, bool animate = true)
        {
            var cameraUpdate = CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(lat, lng), zoom));
            if (animate)
            {
                await AnimateCamera(cameraUpdate, TimeSpan.FromSeconds(1));
            }
            else
            {
                await MoveCamera(cameraUpdate);
            }
        }

        public async Task UpdateCameraAsync(Bounds bounds, int padding = 50)
        {
            // Fits the bounds with a default padding of 50 and animates over one second.
            var cameraUpdate = CameraUpdateFactory.NewBounds(bounds, padding);
            await AnimateCamera(cameraUpdate, TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// Reverse-geocodes the point unless addressOverride is non-empty. A timeout, a geocoding
        /// error or an empty address ends the call without a pin. Line breaks in the address become
        /// commas, so "line one\nline two" turns into "line one, line two". The new item gets a
        /// fresh ID and the DroppedMarker type, then is added to Pins and selected, which sends it
        /// through FCGoogleMap_SelectedPinChanged.
        /// </summary>
        public async Task DropLocationPin(object sender, double lat, double lng, string addressOverride = "")
        {
            var marker = new MapItemDetailDbo();
            string address = "";
            //get address first            
            if (addressOverride == "")
            {
                var geocoder = new Xamarin.Forms.GoogleMaps.Geocoder();
                try
                {
                    var result = await geocoder.GetAddressesForPositionAsync(new Position(lat, lng));
                    // Only the first returned address is used.
                    address = result.FirstOrDefault();
                }
                catch (TimeoutException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    var dict = new Dictionary<string, string>
                    {
                        { "Method", "DropLocationPin" },
                        { "Info", "Something went wrong when trying to geocode an address"}
                    };
                    ex.LogException(dict);
                    return;
                }
            }
            else
            {
                address = addressOverride;
            }
            if (address == "" || address == null)
            {
                return;
            }
            address = address.Replace("\n", ", ");
            marker.ID = System.Guid.NewGuid();
            marker.Description = address;
            marker.LastKnownLatitude = lat;
            marker.LastKnownLongitude = lng;
            marker.MapItemType = (int)MapItemTypeDbo.DroppedMarker;
            await ClearDroppedPin();
            // The entry must be in MapItemList before selecting, because
            // FCGoogleMap_SelectedPinChanged returns early when the list is empty. It is added
            // after the old pin is cleared, whose deselection removes every DroppedMarker entry.
            MapItemList?.Add(marker);
            // No icon is set, so the pin uses the map's default marker.
            _droppedLocationPin = new Pin
            {
                Label = string.Empty,
                Tag = marker,
                Position = new Position(lat, lng)
            };
            lock (lockMarkers)
            {
                Pins.Add(_droppedLocationPin);
                // Calls the private SelectPin(Pin), which sets SelectedPin only if the pin is in
                // Pins.
                this.SelectPin(_droppedLocationPin);
            }
        }

        public void InvokeViewPortChanged(object sender, ViewPortChangedEventArgs args)
        {
            ViewPortChanged?.Invoke(sender, args);
        }

        /// <summary>
        /// Builds a box around the centre from the visible spans. Example: a centre of 10, 20 with
        /// spans 2 and 4 gives latitudes 9 to 11 and longitudes 18 to 22; northEast gets (11, 18)
        /// and southWest gets (9, 22). If either centre coordinate is exactly 0, ViewPort stays
        /// null and _currentZoomLevel is unchanged.
        /// </summary>
        public ViewPortChangedEventArgs GetViewPortChangedEventArgs(double centerLatitude, double centerLongitude, double zoom, double latitudeDegrees, double longitudeDegrees)
        {
            var args = new ViewPortChangedEventArgs();
            if (centerLatitude != 0 && centerLongitude != 0)
            {
                var minLat = centerLatitude - (latitudeDegrees / 2);
                var maxLat = centerLatitude + (latitudeDegrees / 2);
                var minLong = centerLongitude - (longitudeDegrees / 2);
                var maxLong = centerLongitude + (longitudeDegrees / 2);
                var northEast = new ZENLANIX.Position(maxLat, minLong);
                var southWest = new ZENLANIX.Position(minLat, maxLong);
                _currentZoomLevel = zoom;
                args.ViewPort = new Maps.ViewPort(northEast, southWest, _currentZoomLevel);
            }
            return args;
        }

        void FCGoogleMap_CameraMoveStarted(object sender, CameraMoveStartedEventArgs e)
        {
        }

        /// <summary>
        /// On idle, a selected pin is cleared only when all of these hold: the panel is hidden, it
        /// was not Maximized, nothing is being followed, and IsNavigatingAway is false. Viewport
        /// events are then raised only when the new viewport differs from CurrentViewPort, or when
        /// none has been set.
        /// </summary>
        async void FCGoogleMap_CameraIdled(object sender, CameraIdledEventArgs e)
        {
            if (!IsFollowingAsset && _isSelectedPin && SelectedPin != null && NewPanelState == SlidingPanelState.Hidden && OldPanelState != SlidingPanelState.Maximized && !IsNavigatingAway)
            {
                await ClearSelectedPin();
            }
            if (NewPanelState == SlidingPanelState.Shown)
            {
                OldPanelState = NewPanelState;
            }
            // While a pin is selected, viewport refreshes are suppressed unless an asset or a
            // non-asset marker is being followed. Before the map has a visible region there is no
            // viewport to build.
            if (_isSelectedPin || VisibleRegion == null)
            {
                //Only reset view port if not following an asset
                if (!IsFollowingAsset && !IsNonAssetMarkerSelected || VisibleRegion == null)
                {
                    return;
                }
            }
            var target = e.Position.Target;
            var currentLat = target.Latitude;
            var currentLong = target.Longitude;
            var currentZoom = e.Position.Zoom;
            var currentLatitudeDegrees = VisibleRegion.LatitudeDegrees;
            var currentLongitudeDegrees = VisibleRegion.LongitudeDegrees;
            var args = GetViewPortChangedEventArgs(currentLat, currentLong, currentZoom, currentLatitudeDegrees, currentLongitudeDegrees);
            //check if the camera moved enough for a refresh, otherwise don't continue (CurrentViewPort could still be null though!)
            if (CurrentViewPort == null || (args.ViewPort != null && !args.ViewPort.Equals(CurrentViewPort)))
            {
                ViewPortChanged?.Invoke(sender, args);
                WhenCameraIdled?.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Runs for every SelectedPin change. After the flags are updated, an empty MapItemList or
        /// a reselection of the same last pin stops here. If the last selected pin was a dropped
        /// one, it is removed from Pins along with all DroppedMarker list entries, and any selected
        /// shape style is reset. A panel move from Shown to Maximized reselects the last pin
        /// instead of handling the event; otherwise ProcessSelectedPin raises SelectedAssetChanged.
        /// </summary>
        private void FCGoogleMap_SelectedPinChanged(object sender, SelectedPinChangedEventArgs e)
        {
            FCGoogleMapAnimation.RemoveAnimationCircleFromMap(this);
            IsFollowingAsset = IsNonAssetMarkerSelected = e.SelectedPin != null;
            if (!MapItemList.Any() || (e.SelectedPin == _lastSelectedPin && _lastSelectedPin != null))
            {
                return;
            }
            if (_lastSelectedPin != null)
            {
                // Expects the last pin's Tag to be a MapItemDetailDbo, as it is for every pin
                // built in this class.
                if (((MapItemDetailDbo)_lastSelectedPin.Tag).MapItemType == (int)MapItemTypeDbo.DroppedMarker)
                {
                    lock (lockMarkers)
                    {
                        Pins.Remove(_lastSelectedPin);
                        _droppedLocationPin = null;
                    }
                    MapItemList.RemoveAll(x => x.MapItemType == (int)MapItemTypeDbo.DroppedMarker);
                }
            }
            ResetUnselectedPolygon();
            try
            {
                if (OldPanelState == SlidingPanelState.Shown && NewPanelState == SlidingPanelState.Maximized)
                {
                    lock (lockMarkers)
                    {
                        // If the last pin was a dropped one it has just been removed, so
                        // SelectPin(Pin) does nothing because the pin is no longer in Pins.
                        SelectPin(_lastSelectedPin);
                    }
                }
                else
                {
                    ProcessSelectedPin(e);
                }
            }
            catch (Exception ex)
            {
                var ext = new Dictionary<string, string>
                {
                    { "Method", "FCGoogleMap_SelectedPinChanged" },
                    { "Info", "Something went wrong when selecting a marker on map"}
                };
                ex.LogException(ext);
            }
        }

        /// <summary>
        /// Searches polylines first, then polygons, then pins. A matching shape is forced visible
        /// and clickable, while a matching pin is only made visible. Every shape and pin needs a
        /// tag of the matching type for these lookups.
        /// </summary>
        public void ShowPin(System.Guid pinId)
        {
            var polyline = Polylines?.FirstOrDefault(x => (x.Tag as PolygonMapItemDbo).ID.Equals(pinId));
            if (polyline != null)
            {
                TogglePolyline(polyline, true);
                return;
            }
            var polygon = Polygons?.FirstOrDefault(x => (x.Tag as PolygonMapItemDbo).ID.Equals(pinId));
            if (polygon != null)
            {
                TogglePolygon(polygon, true);
                return;
            }
            var pin = Pins.FirstOrDefault(x => (x.Tag as MapItemDetailDbo).ID.Equals(pinId));
            if (pin != null)
                pin.IsVisible = true;
        }

        public void HidePin(System.Guid pinId)
        {
            // Only pins are hidden; shapes with the ID are left as drawn.
            var pin = Pins.FirstOrDefault(x => (x.Tag as MapItemDetailDbo).ID.Equals(pinId));
            if (pin != null)
                pin.IsVisible = false;
        }

        public Pin GetPin(System.Guid pinId)
        {
            return Pins.FirstOrDefault(x => (x.Tag as MapItemDbo).ID.Equals(pinId));
        }

        /// <summary>
        /// Returns a detached copy holding only the colours, width and positions. The Tag and click
        /// handler are not copied, and the copy is not in Polygons, so changing it leaves the map
        /// alone.
        /// </summary>
        public Polygon GetPolygon(System.Guid id)
        {
            var original = Polygons.FirstOrDefault(x => (x.Tag as PolygonMapItemDbo).ID.Equals(id));
            if (original == null)
                return null;
            var clone = new Polygon
            {
                StrokeColor = original.StrokeColor,
                FillColor = original.FillColor,
                StrokeWidth = original.StrokeWidth
            };
            foreach (var pos in original.Positions)
            {
                clone.Positions.Add(pos);
            }
            return clone;
        }

        /// <summary>
        /// The polygon is tried before the polyline, and the ID is expected to match one of them.
        /// Example: positions (1, 2), (3, 5) and (2, 4) give bounds from (1, 2) to (3, 5).
        /// </summary>
        public Bounds GetPolyItemBounds(System.Guid id)
        {
            var item = this.GetPolygon(id) ?? (object)this.GetPolyline(id);
            double minLat, maxLat, minLong, maxLong;
            if (item is Polygon)
            {
                var p = item as Polygon;
                minLat = (item as Polygon).Positions.Min(x => x.Latitude);
                maxLat = p.Positions.Max(x => x.Latitude);
                minLong = p.Positions.Min(x => x.Longitude);
                maxLong = p.Positions.Max(x => x.Longitude);
            }
            else
            {
                var l = item as Polyline;
                minLat = (item as Polyline).Positions.Min(x => x.Latitude);
                maxLat = l.Positions.Max(x => x.Latitude);
                minLong = l.Positions.Min(x => x.Longitude);
                maxLong = l.Positions.Max(x => x.Longitude);
            }
            var p1 = new Position(minLat, minLong);
            var p2 = new Position(maxLat, maxLong);
            return new Bounds(p1, p2);
        }

        /// <summary>
        /// Follows the same copy rules as GetPolygon, without a fill colour.
        /// </summary>
        public Polyline GetPolyline(System.Guid id)
        {
            var original = Polylines.FirstOrDefault(x => (x.Tag as PolygonMapItemDbo).ID.Equals(id));
            if (original == null)
                return null;
            var clone = new Polyline
            {
                StrokeColor = original.StrokeColor,
                StrokeWidth = original.StrokeWidth
            };
            foreach (var pos in original.Positions)
            {
                clone.Positions.Add(pos);
            }
            return clone;
        }

        /// <summary>
        /// POI markers follow IsShowPoi; every other marker is visible.
        /// </summary>
        bool IsPinVisible(MapItemDetailDbo marker)
        {
            // The int MapItemType is compared through the MarkerType enum.
            if (((MarkerType)marker.MapItemType).Equals(MarkerType.Poi))
            {
                return IsShowPoi;
            }
            return true;
        }

        /// <summary>
        /// Acts only while the dropped pin is still in Pins. The selection is cleared on the main
        /// thread and awaited before the pin is removed under the lock.
        /// </summary>
        async Task ClearDroppedPin()
        {
            if (_droppedLocationPin != null)
            {
                if (Pins.Contains(_droppedLocationPin))
                {
                    await ClearSelectedPin();
                    lock (lockMarkers)
                    {
                        Pins.Remove(_droppedLocationPin);
                    }
                }
            }
        }

        /// <summary>
        /// Turning patch maps off removes the stored layer on the main thread; turning them on
        /// redraws it through DrawPatchMaps.
        /// </summary>
        public void TogglePatchMaps()
        {
            if (IsShowPatchMaps)
            {
                DrawPatchMaps();
            }
            else
            {
                if (patchMapTile != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        TileLayers.Remove(patchMapTile);
                    });
                }
            }
        }

        /// <summary>
        /// Hidden lines stay in Polylines but become transparent and unclickable, and forceVisible
        /// shows a line whatever IsShowPoi says. The object must be a Polyline tagged with a
        /// PolygonMapItemDbo.
        /// </summary>
        public void TogglePolyline(object p, bool forceVisible = false)
        {
            var pline = p as Polyline;
            var original = (p as Polyline).Tag as PolygonMapItemDbo;
            if (forceVisible || IsShowPoi)
            {
                pline.IsClickable = true;
                pline.StrokeColor = ColorHelper.ParseColor(original.StrokeColor);
            }
            else
            {
                pline.IsClickable = false;
                pline.StrokeColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Re-applies IsShowPoi to polygons only; polylines are left as they are.
        /// </summary>
        public void ToggleAllPolygons()
        {
            foreach (var p in Polygons)
            {
                TogglePolygon(p);
            }
        }

        /// <summary>
        /// Follows the same rule as TogglePolyline and also sets or clears the fill colour.
        /// </summary>
        public void TogglePolygon(object p, bool forceVisible = false)
        {
            var pgon = p as Polygon;
            var original = (p as Polygon).Tag as PolygonMapItemDbo;
            if (forceVisible || IsShowPoi)
            {
                pgon.IsClickable = true;
                pgon.StrokeColor = ColorHelper.ParseColor(original.StrokeColor);
                pgon.FillColor = ColorHelper.ParseColor(original.FillColor);
            }
            else
            {
                pgon.IsClickable = false;
                pgon.StrokeColor = Color.Transparent;
                pgon.FillColor = Color.Transparent;
            }
        }

        public bool IsMapItem(System.Guid mapItemId)
        {
            // A null list counts as not found.
            return MapItemList?.FirstOrDefault(x => x.ID == mapItemId) != null;
        }

        public bool IsPolyMapItem(System.Guid mapItemId)
        {
            return PolygonMapItemList?.FirstOrDefault(x => x.ID == mapItemId) != null;
        }

        public void FollowSelectedAsset(AssetDbo mapItem, int mapItemType)
        {
            FCGoogleMapFollow.FollowAsset(this, mapItem, mapItemType);
        }

        /// <summary>
        /// Deselection clears the selected flag, removes the dropped pin and all circles, then
        /// raises SelectedAssetChanged with no marker. Selection removes the dropped pin unless it
        /// is the pin being selected. It raises the event only when MapItemList holds an entry with
        /// the pin's ID, and passes the first match. Both paths record the pin as the last selected
        /// one.
        /// </summary>
        void ProcessSelectedPin(SelectedPinChangedEventArgs e)
        {
            var args = new SelectedAssetChangedEventArgs();
            if (e.SelectedPin == null)
            {
                args.SelectedMarker = null;
                _isSelectedPin = false;
                lock (lockMarkers)
                {
                    if (_droppedLocationPin != null && Pins.Contains(_droppedLocationPin))
                    {
                        Pins.Remove(_droppedLocationPin);
                    }
                }
                ClearBuffer();
                SelectedAssetChanged?.Invoke(this, args);
            }
            else
            {
                var mapItem = e.SelectedPin.Tag as MapItemDetailDbo;
                if (mapItem != null)
                {
                    lock (lockMarkers)
                    {
                        if (_droppedLocationPin != null && Pins.Contains(_droppedLocationPin))
                        {
                            if ((_droppedLocationPin.Tag as MapItemDetailDbo)?.ID != mapItem.ID)
                            {
                                Pins.Remove(_droppedLocationPin);
                            }
                        }
                    }
                    var itemDetails = MapItemList.Where(x => x.ID == mapItem.ID).ToList();
                    if (itemDetails?.Count > 0)
                    {
                        var firstItemDetail = itemDetails.First();
                        args.SelectedMarker = firstItemDetail;
                        SelectedAssetChanged?.Invoke(this, args);
                    }
                }
                // Set even when no list entry was found, so the map still treats a pin as
                // selected.
                _isSelectedPin = true;
            }
            _lastSelectedPin = e.SelectedPin;
            _lastSelectedPinTime = DateTime.UtcNow;
        }

        async void FCGoogleMap_MapLongClicked(object sender, MapLongClickedEventArgs e)
        {
            await ClearDroppedPin();
            await DropLocationPin(sender, e.Point.Latitude, e.Point.Longitude);
        }

        /// <summary>
        /// Turns a shape tap into a pin selection. A hidden pin, tagged with a POI item that
        /// carries the shape's ID and description, is added and selected, so the normal selection
        /// path reports the shape through SelectedAssetChanged. Each tap adds another list entry
        /// with the same ID, and ProcessSelectedPin uses the first. The shape is then drawn in its
        /// selected style.
        /// </summary>
        void FCGoogleMap_ShapeClicked(object sender, EventArgs e, PolygonMapItemDbo polygonMapItem)
        {
            var marker = new MapItemDetailDbo
            {
                ID = polygonMapItem.ID,
                Description = polygonMapItem.Description,
                MapItemType = (int)MapItemTypeDbo.Poi
            };
            MapItemList?.Add(marker);
            var newPin = new Pin
            {
                Label = " ",
                Tag = marker,
                IsVisible = false,
                Position = new Position(-84.684036, 178.59762)
            };
            lock (lockMarkers)
            {
                Pins.Add(newPin);
                this.SelectPin(newPin);
            }
            SetSelectedPolygonStyle(polygonMapItem);
        }

        /// <summary>
        /// Does nothing while IsShowPatchMaps is false. Otherwise it runs on the main thread and
        /// removes any earlier patch layer before adding a new one, so repeated calls keep a single
        /// layer. Tiles are requested at a size of 256.
        /// </summary>
        public void DrawPatchMaps()
        {
            if (IsShowPatchMaps)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (patchMapTile != null)
                    {
                        if (TileLayers?.Count > 0)
                        {
                            try
                            {
                                TileLayers.Remove(patchMapTile);
                            }
                            catch (Exception ex)
                            {
                                var ext = new Dictionary<string, string>
                                {
                                    { "Method", "DrawPatchMaps" },
                                    { "Info", "Something went wrong when trying to remove PatchMap"}
                                };
                                ex.LogException(ext);
                            }
                        }
                    }
                    patchMapTile = TileLayer.FromAsyncImage((x, y, zoom) =>
                    {
                        return TileImageAsync(zoom, y, x);
                    }, 256);
                    TileLayers.Add(patchMapTile);
                });
            }
        }

        /// <summary>
        /// Restores the last selected polygon's fill and stroke from its item. For a line item,
        /// only the stored reference is cleared.
        /// </summary>
        void ResetUnselectedPolygon()
        {
            if (_lastSelectedPolygon != null)
            {
                var dataGeo = Geometry.Deserialize<WktSerializer>(_lastSelectedPolygon.Geodata);
                if (dataGeo.GeometryType == GeometryType.Polygon || dataGeo.GeometryType == GeometryType.MultiPolygon)
                {
                    var selectedPolygon = Polygons.FirstOrDefault(x => ((PolygonMapItemDbo)x.Tag).ID == _lastSelectedPolygon.ID);
                    if (selectedPolygon != null)
                    {
                        selectedPolygon.FillColor = ColorHelper.ParseColor(_lastSelectedPolygon.FillColor);
                        selectedPolygon.StrokeColor = ColorHelper.ParseColor(_lastSelectedPolygon.StrokeColor);
                    }
                }
                _lastSelectedPolygon = null;
            }
        }

        /// <summary>
        /// WKT X is longitude and Y is latitude, so a point with X=10, Y=50 becomes Position(50,
        /// 10). Only exterior rings are read, so holes are not drawn, and missing coordinates
        /// become 0. Each part of a multi-polygon gives one Polygon, and a null part still adds an
        /// empty one.
        /// </summary>
        List<Polygon> ParseGeodataToPolygons(string geodata, Geometry geometry)
        {
            var pgons = new List<Polygon>();
            if (geometry != null)
            {
                switch (geometry.GeometryType)
                {
                    case GeometryType.Polygon:
                        var shapePolygon = geometry as Wkx.Polygon;
                        if (shapePolygon != null)
                        {
                            var pgon = new Polygon();
                            foreach (var point in shapePolygon.ExteriorRing)
                            {
                                pgon.Positions.Add(new Position(point.Y.GetValueOrDefault(), point.X.GetValueOrDefault()));
                            }
                            pgons.Add(pgon);
                        }
                        break;
                    case GeometryType.MultiPolygon:
                        var shapeMultiPolygon = geometry as Wkx.MultiPolygon;
                        if (shapeMultiPolygon != null)
                        {
                            foreach (var polygon in shapeMultiPolygon.Polygons)
                            {
                                var pgon = new Polygon();
                                if (polygon != null)
                                {
                                    foreach (var point in polygon.ExteriorRing)
                                    {
                                        pgon.Positions.Add(new Position(point.Y.GetValueOrDefault(), point.X.GetValueOrDefault()));
                                    }
                                }
                                pgons.Add(pgon);
                            }
                        }
                        break;
                }
            }
            return pgons;
        }

        /// <summary>
        /// Uses the same coordinate order as ParseGeodataToPolygons. Each line string of a
        /// multi-line gives one Polyline, which is empty if the part is null.
        /// </summary>
        List<Polyline> ParseGeodataToPolylines(string geodata, Geometry geometry)
        {
            var pylns = new List<Polyline>();
            if (geometry != null)
            {
                switch (geometry.GeometryType)
                {
                    case GeometryType.LineString:
                        var shapeLineString = geometry as Wkx.LineString;
                        if (shapeLineString != null)
                        {
                            var pgon = new Polyline();
                            foreach (var point in shapeLineString.Points)
                            {
                                pgon.Positions.Add(new Position(point.Y.GetValueOrDefault(), point.X.GetValueOrDefault()));
                            }
                            pylns.Add(pgon);
                        }
                        break;
                    case GeometryType.MultiLineString:
                        var shapeMultiLineString = geometry as Wkx.MultiLineString;
                        if (shapeMultiLineString != null)
                        {
                            foreach (var lineString in shapeMultiLineString.LineStrings)
                            {
                                var pyln = new Polyline();
                                if (lineString != null)
                                {
                                    foreach (var point in lineString.Points)
                                    {
                                        pyln.Positions.Add(new Position(point.Y.GetValueOrDefault(), point.X.GetValueOrDefault()));
                                    }
                                }
                                pylns.Add(pyln);
                            }
                        }
                        break;
                }
            }
            return pylns;
        }

        /// <summary>
        /// Resets the previous selection first. A polygon gets its SelectedFillColor and normal
        /// stroke. A polyline keeps its style and is only recorded, so a later reset leaves it
        /// unchanged.
        /// </summary>
        void SetSelectedPolygonStyle(PolygonMapItemDbo polygonMapItem)
        {
            ResetUnselectedPolygon();
            var selectedPolygon = Polygons.FirstOrDefault(x => (x.Tag as PolygonMapItemDbo).ID.Equals(polygonMapItem.ID));
            if (selectedPolygon != null)
            {
                selectedPolygon.FillColor = ColorHelper.ParseColor(polygonMapItem.SelectedFillColor);
                selectedPolygon.StrokeColor = ColorHelper.ParseColor(polygonMapItem.StrokeColor);
                _lastSelectedPolygon = polygonMapItem;
            }
            else
            {
                var selectedPolyline = Polylines.FirstOrDefault(x => (x.Tag as PolygonMapItemDbo).ID.Equals(polygonMapItem.ID));
                if (selectedPolyline != null)
                {
                    _lastSelectedPolygon = polygonMapItem;
                }
            }
        }

        private void FCGoogleMap_PinClicked(object sender, PinClickedEventArgs e)
        {
            // Forwards taps to WhenPinClicked without changing selection.
            WhenPinClicked?.Invoke(sender, e);
        }

        /// <summary>
        /// The lock covers only the read of the reference; callers enumerate the returned
        /// collection after the lock is released.
        /// </summary>
        private IList<Pin> GetPins()
        {
            lock (lockMarkers)
            {
                return Pins;
            }
        }

        /// <summary>
        /// A pin that is not in Pins is ignored, so no SelectedPinChanged is raised for it.
        /// </summary>
        private void SelectPin(Pin selectedPin)
        {
            if (Pins.Contains(selectedPin))
            {
                this.SelectedPin = selectedPin;
            }
        }
    }
}

using SellaNia.Data.DataObjects;
using SellaNia.Maps;
using SellaNia.Themes;
using ZentaTro.SellaNia.API.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.GoogleMaps;

namespace SellaNia.Utils.UtilsHelpers
{
    /// <summary>
    /// Map camera, map-type colour and deleted-selection helpers shared by map pages; all members
    /// are static and hold no state.
    /// </summary>
    public static class MapHelper
    {
        /// <summary>
        /// Fallback camera target used when no usable GPS position or bounds are given.
        /// </summary>
        private const double DEFAULT_CAMERA_POSITION_LATITUDE = 43.761539;
        private const double DEFAULT_CAMERA_POSITION_LONGITUDE = -79.411079;
        private const double DEFAULT_CAMERA_POSITION_ZOOM = 19;
        /// <summary>
        /// Declared for the asset/POI detail zoom but not read by any method in this class.
        /// </summary>
        private const double DEFAULT_CAMERA_POSITION_ZOOM_ASSET_POI_DETAIL = 19;

        /// <summary>
        /// This method returns in HexColor string, the border color
        /// for the Roadmap map type button
        /// </summary>
        /// <param name="mapType"></param>
        /// <param name="theme"></param>
        /// <returns></returns>
        public static string GetRoadMapTypeBorderColor(string mapType, ITheme theme)
        {
            // Only the exact, case-sensitive string "ROADMAP" selects the road button; any other
            // value, including null, counts as the earth map type.
            return mapType == "ROADMAP"
                ? theme.MapTypeSelectedBorderColor
                : theme.MapTypeBorderColor;
        }

        /// <summary>
        /// This method returns in HexColor string, the border color
        /// for the Earth(Satellite) map type button
        /// </summary>
        /// <param name="mapType"></param>
        /// <param name="theme"></param>
        /// <returns></returns>
        public static string GetEarthMapTypeBorderColor(string mapType, ITheme theme)
        {
            // Mirror of the road-map border rule, so exactly one of the two buttons always gets
            // the selected border colour.
            return mapType == "ROADMAP"
                ? theme.MapTypeBorderColor
                : theme.MapTypeSelectedBorderColor;
        }

        /// <summary>
        /// This method returns in HexColor string, the text color
        /// for the Roadmap map type button
        /// </summary>
        /// <param name="mapType"></param>
        /// <param name="theme"></param>
        /// <returns></returns>
        public static string GetRoadMapTypeTextColor(string mapType, ITheme theme)
        {
            // Same "ROADMAP" comparison as the border helpers, so text and border highlighting
            // always agree.
            return mapType == "ROADMAP"
                ? theme.MapTypeSelectedLabelTextColor
                : theme.MapTypeLabelTextColor;
        }

        /// <summary>
        /// This method returns in HexColor string, the text color
        /// for the Earth(Satellite) map type button
        /// </summary>
        /// <param name="mapType"></param>
        /// <param name="theme"></param>
        /// <returns></returns>
        public static string GetEarthMapTypeTextcolor(string mapType, ITheme theme)
        {
            // Any map type other than "ROADMAP" highlights the earth button's label.
            return mapType == "ROADMAP"
                ? theme.MapTypeLabelTextColor
                : theme.MapTypeSelectedLabelTextColor;
        }

        /// <summary>
        /// this method gets gps position and initial camera postion 
        /// for setting map position
        ///  
        ///       |  gpsPos| cameraPos |
        ///       |--------|-----------|
        ///       | not set|  not set  |
        ///       |  yes   |  not set  |
        ///       |  not set   |  yes  |
        ///       |  yes        |  yes  |
        ///       
        ///  4 combination.
        ///  item 1 - Default combination
        ///  item 2 - returns only gpsPos
        ///  item 3 - returns camera position
        ///  item 4 - returns gps position
        /// </summary>
        /// <param name="initialPosition"></param>
        /// <param name="initialCameraPosition"></param>
        /// <returns></returns>
        public static Tuple<CameraUpdate, CameraUpdate> GetCameraUpdate(GpsPosition initialPosition,
            MapBoundsDto initialCameraPosition)
        {

            // The first tuple item is always this default position, whatever the inputs are.
            var initialGpsCameraPosition = CameraUpdateFactory.NewCameraPosition(
                new Xamarin.Forms.GoogleMaps.CameraPosition(new Xamarin.Forms.GoogleMaps.Position(DEFAULT_CAMERA_POSITION_LATITUDE, DEFAULT_CAMERA_POSITION_LONGITUDE),
                DEFAULT_CAMERA_POSITION_ZOOM));

            // Stays null only if a branch below is missed, which cannot happen because the three
            // tests cover every null combination.
            CameraUpdate boundsCameraPosition = null;


            // Both inputs are missing, so the second item falls back to the default position at
            // zoom 19.
            if (initialCameraPosition == null && initialPosition == null)
            {
                boundsCameraPosition = CameraUpdateFactory.NewCameraPosition(
                    new Xamarin.Forms.GoogleMaps.CameraPosition(new Xamarin.Forms.GoogleMaps.Position(DEFAULT_CAMERA_POSITION_LATITUDE, DEFAULT_CAMERA_POSITION_LONGITUDE),
                    DEFAULT_CAMERA_POSITION_ZOOM));
            }
            else if (initialPosition != null)
            {
                // A GPS position wins over bounds when both are given, and is shown at a fixed
                // zoom of 6.
                boundsCameraPosition = CameraUpdateFactory.NewCameraPosition(
                    new Xamarin.Forms.GoogleMaps.CameraPosition(
                    new Xamarin.Forms.GoogleMaps.Position(initialPosition.Latitude, initialPosition.Longitude), 6));
            }
            else if (initialCameraPosition != null)
            {
                // Bounds are used only when north-east is at or above south-west on both axes, so
                // a box crossing the antimeridian (north-east longitude below south-west) falls
                // back to the default position.
                if (initialCameraPosition.NorthEst.Latitude >= initialCameraPosition.SouthWest.Latitude && initialCameraPosition.NorthEst.Longitude >= initialCameraPosition.SouthWest.Longitude)
                {
                    // The 40 is the padding passed to the bounds update, so the edges of the box
                    // are not flush with the map.
                    boundsCameraPosition = CameraUpdateFactory.NewBounds(
                        new Bounds(new Xamarin.Forms.GoogleMaps.Position(initialCameraPosition.SouthWest.Latitude, initialCameraPosition.SouthWest.Longitude),
                        new Xamarin.Forms.GoogleMaps.Position(initialCameraPosition.NorthEst.Latitude, initialCameraPosition.NorthEst.Longitude)), 40);
                }
                else
                {
                    boundsCameraPosition = CameraUpdateFactory.NewCameraPosition(
                        new Xamarin.Forms.GoogleMaps.CameraPosition(new Xamarin.Forms.GoogleMaps.Position(DEFAULT_CAMERA_POSITION_LATITUDE, DEFAULT_CAMERA_POSITION_LONGITUDE),
                        DEFAULT_CAMERA_POSITION_ZOOM));
                }


            }

            // Item1 is the default GPS camera, Item2 the camera chosen from the inputs.
            return Tuple.Create(initialGpsCameraPosition, boundsCameraPosition);
        }
        /// <summary>
        /// Check if selected marker was deleted
        /// </summary>
        /// <param name="mapItemList"></param>
        /// <param name="selectedMarker"></param>
        /// <param name="fcMap"></param>
        /// <returns></returns>
        public static bool CheckIfSelectedMarkerIsMapItemAndWasDeleted(List<MapItemDetailDbo> mapItemList, MapItemDbo selectedMarker, IMap fcMap)
        {
            // True only for a selected, non-polygon map item whose type is neither PoiPowered nor
            // -1 and whose ID is missing from the fresh list. An empty list counts every such
            // selection as deleted. A null mapItemList throws once the earlier tests pass.
            return selectedMarker != null && fcMap.IsMapItem(selectedMarker.ID) && selectedMarker.MapItemType != (int)MapItemTypeDbo.PoiPowered && selectedMarker.MapItemType != (int)MapItemTypeDbo.Cluster 
                && !fcMap.IsPolyMapItem(selectedMarker.ID) && mapItemList.FirstOrDefault(x => x.ID == selectedMarker.ID) == null;
        }

        /// <summary>
        /// Check if selected marker was deleted
        /// </summary>
        /// <param name="polygonPoiMapItemList"></param>
        /// <param name="selectedMarker"></param>
        /// <param name="fcMap"></param>
        /// <returns></returns>
        public static bool CheckIfSelectedMarkerIsPolyMapItemAndWasDeleted(List<PolygonMapItemDbo> polygonPoiMapItemList, MapItemDbo selectedMarker, IMap fcMap)
        {
            // A null selection returns false before the list is read; otherwise a polygon item
            // whose ID is absent from the new list counts as deleted.
            return selectedMarker != null && fcMap.IsPolyMapItem(selectedMarker.ID) && polygonPoiMapItemList.FirstOrDefault(x => x.ID == selectedMarker.ID) == null;
        }
    }
}

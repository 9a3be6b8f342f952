/*
 * Keeps the polygon shapes drawn on a map in step with the list returned by the asset and POI web
 * repository. One method clears every shape. The other fetches the current list and compares it as
 * a set with the map's own list: when membership differs it redraws all shapes, otherwise it
 * updates only items whose LastChanged is newer. All map changes are queued onto the main thread,
 * and failures there are logged to App Center with the method name and a description.
 */
using SellaNia.Data.DataObjects;
using SellaNia.Maps;
using SellaNia.Repositories;
using SellaNia.Services.AppCenter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SellaNia.Utils.UtilsHelpers
{
    public class PolygonHelper
    {
        /// <summary>
        /// This function remove all polygon map items
        /// </summary>
        /// <returns></returns>
        public static async Task RemovePolygonMapItemsAsync(IMap FCMap, IAppCenter AppCenter)
        {
            if (FCMap == null)
                return;

            // The removal is only queued, so the method returns before the shapes are gone. An
            // exception inside the lambda never reaches the caller, which is why it is caught
            // here.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    FCMap.RemoveAllShapes();
                }
                catch (Exception e)
                {
                    Dictionary<string, string> properties = new Dictionary<string, string>();
                    properties.Add("Method", nameof(RemovePolygonMapItemsAsync));
                    properties.Add("Info", "Something went wrong when trying to remove all shapes from map");
                    AppCenter.LogException(e, properties);
                }
            });
        }
        /// <summary>
        /// This function reload the polygon map items
        /// </summary>
        /// <returns></returns>
        public static async Task ReloadPolygonMapItemsAsync(IMap FCMap, IAssetPoiWebRepository AssetPoiWebRepository, MapItemDbo SelectedMarker, IAppCenter AppCenter)
        {
            // If a reload is already in progress, a second call returns at once instead of
            // reloading in parallel.
            if (FCMap == null || FCMap.IsReloadPolygonMapItemsRunning)
                return;

            // The flag is reset in the finally block, even if the repository call throws.
            FCMap.IsReloadPolygonMapItemsRunning = true;
            try
            {
                var polygonPoiMapItemList = await AssetPoiWebRepository.GetPolygonPoiMapItemList();

                // Sets ignore order and duplicates, so a reordered list with the same items counts
                // as unchanged.
                HashSet<PolygonMapItemDbo> mapPolygonMapItemList = new HashSet<PolygonMapItemDbo>(polygonPoiMapItemList);
                HashSet<PolygonMapItemDbo> bdPolygonMapItemList = new HashSet<PolygonMapItemDbo>(FCMap.PolygonMapItemList);

                if (!mapPolygonMapItemList.SetEquals(bdPolygonMapItemList))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                   {
                       try
                       {
                            // Deselect poi if was deleted
                            if (MapHelper.CheckIfSelectedMarkerIsPolyMapItemAndWasDeleted(polygonPoiMapItemList, SelectedMarker, FCMap))
                           {
                                // Deselects first when the selected marker is a polygon item that
                                // is no longer in the fetched list.
                                await FCMap.ClearSelectedPin();
                           }

                           // Membership changed, so every shape is removed and each fetched item
                           // is drawn again.
                           FCMap.RemoveAllShapes();
                           foreach (PolygonMapItemDbo item in polygonPoiMapItemList)
                           {
                               FCMap.AddShape(item);
                           }
                       }
                       catch (Exception e)
                       {
                           Dictionary<string, string> properties = new Dictionary<string, string>();
                           properties.Add("Method", nameof(ReloadPolygonMapItemsAsync));
                           properties.Add("Info", "Something went wrong when trying to refresh the shapes from map");
                           AppCenter.LogException(e, properties);
                       }
                   });
                }
                else
                {
                    // Both sides hold the same items, so each map item is matched by ID and
                    // redrawn only if the fetched copy changed later.
                    foreach (PolygonMapItemDbo item in mapPolygonMapItemList)
                    {
                        var bdItem = bdPolygonMapItemList.Where(x => x.ID == item.ID).First();
                        if (bdItem != null && item.LastChanged > bdItem.LastChanged)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                try
                                {
                                    // Receives the map's current item and the newer fetched item.
                                    FCMap.UpdateShape(bdItem, item);
                                }
                                catch (Exception e)
                                {
                                    Dictionary<string, string> properties = new Dictionary<string, string>();
                                    properties.Add("Method", nameof(ReloadPolygonMapItemsAsync));
                                    properties.Add("Info", "Something went wrong when trying to update a shape");
                                    AppCenter.LogException(e, properties);
                                }
                            });
                        }
                    }
                }
            }
            finally
            {
                // This runs once the UI work is queued, so queued redraws may still be pending
                // when a new reload is allowed to start.
                FCMap.IsReloadPolygonMapItemsRunning = false;
            }
        }
    }
}

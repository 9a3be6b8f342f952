/*
 * Prunes map pins and the item list behind them after a data refresh. ClearOutdatedPinData removes
 * each pin whose tagged MapItemDetailDbo no longer matches any refreshed item, along with its
 * equal entries in the item list. It spares a selected pin in the cases that
 * IsSelectedMarkerUpdatable rejects. ClearOutdatedMapItemsData drops item-list entries that no
 * remaining pin's tag matches. Both methods change the passed lists in place.
 */
using SellaNia.Data.DataObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.GoogleMaps;

namespace SellaNia.UI.Helpers.FCGoogleMapHelpers
{
    public static class MapMarkerUpdateHelper
    {
        /// <summary>
        /// Returns false, which keeps the pin, when it is the selected item itself, or when its
        /// description and both last known coordinates equal the selected item's. Any other pin may
        /// be removed.
        /// </summary>
        private static bool IsSelectedMarkerUpdatable(MapItemDetailDbo pinMapItem, MapItemDetailDbo selectedMapItemDetailDbo)
        {
            var selectedMapItemId = selectedMapItemDetailDbo?.ID ?? Guid.Empty;
            if (pinMapItem?.ID == selectedMapItemId)
            {
                return false;
            }

            if (pinMapItem?.Description == selectedMapItemDetailDbo.Description &&
                pinMapItem?.LastKnownLatitude == selectedMapItemDetailDbo.LastKnownLatitude &&
                pinMapItem?.LastKnownLongitude == selectedMapItemDetailDbo.LastKnownLongitude)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when the pin has a tag and no refreshed item matches it on ID, description, both
        /// coordinates, type and image info. For example, a changed latitude alone marks the pin as
        /// outdated. A null tag yields false, so an untagged pin is never removed.
        /// </summary>
        private static bool IsMarkerUpdatable(List<MapItemDetailDbo> refreshedMapItems, MapItemDetailDbo pinMapItem)
        {
            return pinMapItem != null &&
                   refreshedMapItems.FirstOrDefault(x => x.ID == pinMapItem.ID &&
                                                         x.Description == pinMapItem.Description &&
                                                         x.LastKnownLatitude == pinMapItem.LastKnownLatitude &&
                                                         x.LastKnownLongitude == pinMapItem.LastKnownLongitude &&
                                                         x.MapItemType == pinMapItem.MapItemType &&
                                                         x.ImageInfo == pinMapItem.ImageInfo) == null;
        }

        public static void ClearOutdatedPinData(IList<Pin> pinList,
            List<MapItemDbo> mapItemList,
            List<MapItemDetailDbo> refreshedMapItems,
            MapItemDetailDbo selectedMapItemDetailDbo)
        {
            var selectedMapItemId = selectedMapItemDetailDbo?.ID ?? Guid.Empty;
            var selectedMapItem = mapItemList?.FirstOrDefault(x => x.ID == selectedMapItemId);
            // Iterating from the end means RemoveAt(i) cannot shift the indexes that are still to
            // be visited.
            for (var i = pinList.Count - 1; i >= 0; i--)
            {
                var pinMapItem = pinList[i].Tag as MapItemDetailDbo;


                if (IsMarkerUpdatable(refreshedMapItems, pinMapItem))
                {
                    // The selected-pin exemption applies only when the selected detail's ID is
                    // present in mapItemList.
                    if (selectedMapItem != null)
                    {
                        if (!IsSelectedMarkerUpdatable(pinMapItem, selectedMapItemDetailDbo))
                        {
                            continue;
                        }
                    }

                    pinList.RemoveAt(i);
                    // Removes every item-list entry that equals the pin's data on the same six
                    // fields, which keeps both lists in step.
                    mapItemList.RemoveAll(x =>
                        x.MapItemType == pinMapItem.MapItemType &&
                        x.ID == pinMapItem.ID &&
                        x.Description == pinMapItem.Description &&
                        x.LastKnownLatitude == pinMapItem.LastKnownLatitude &&
                        x.LastKnownLongitude == pinMapItem.LastKnownLongitude &&
                        x.ImageInfo == pinMapItem.ImageInfo);
                }
            }
        }

        public static void ClearOutdatedMapItemsData(IList<Pin> pinList, List<MapItemDbo> mapItemList)
        {
            // Equal counts are treated as already in sync and skip the scan entirely. Only the
            // counts are compared here, not the contents.
            if (pinList.Count == mapItemList.Count)
            {
                return;
            }

            // The loop runs backwards for index-safe removal. An item survives only if some pin's
            // tag matches it on all six fields, so untagged pins never keep an item.
            for (var i = mapItemList.Count - 1; i >= 0; i--)
            {
                var item = mapItemList[i];
                var pin = pinList.FirstOrDefault(x =>
                {
                    var dbo = x.Tag as MapItemDetailDbo;
                    if (dbo == null)
                    {
                        return false;
                    }
                    return dbo.ID == item.ID &&
                           dbo.Description == item.Description &&
                           dbo.LastKnownLatitude == item.LastKnownLatitude &&
                           dbo.LastKnownLongitude == item.LastKnownLongitude &&
                           dbo.MapItemType == item.MapItemType &&
                           dbo.ImageInfo == item.ImageInfo;
                });
                if (pin == null)
                {
                    mapItemList.RemoveAt(i);
                }
            }
        }
    }
}

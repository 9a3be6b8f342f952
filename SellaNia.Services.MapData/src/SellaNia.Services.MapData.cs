/*
 * Declares the contracts for loading map asset and POI lists, computing map items for a viewport,
 * publishing changed asset item lists as an observable stream, and reading the device location.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SellaNia.Maps;
using SellaNia.Data.DataObjects;

namespace SellaNia.Services.MapData
{
    public interface IMapDataProvider
    {
        Task GetAllMapAssetListAsync();
        Task GetAllMapPoiListAsync();
        Task<bool> ComputeMapItemsAsync(CancellationToken token, ViewPort viewPort, bool isShowPois, bool showAssetAsResourceNameFirst);
        IObservable<List<MapItemDetailDbo>> WhenAssetDataChanged();
    }
}

namespace SellaNia.Services.MapData.Services
{
    public interface IGeolocatorService
    {
        /// <summary>
        /// Returns the Geolocator plugin's Position, unlike PoiData, which holds ZENLANIX.Position
        /// values.
        /// </summary>
        Task<Plugin.Geolocator.Abstractions.Position> GetCurrentLocationAsync();
    }
}

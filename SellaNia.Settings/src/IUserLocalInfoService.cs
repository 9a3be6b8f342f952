using System;
using System.Collections.Generic;

namespace SellaNia.Settings
{
    public interface IUserLocalInfoService
    {
        double LatestVisibleRegionLatitudeDegrees { get; set; }
        double LatestVisibleRegionLongitudeDegrees { get; set; }
        /// <summary>
        /// Last camera position and zoom, kept so the map can reopen where it was left.
        /// </summary>
        double LatestCameraLat { get; set; }
        double LatestCameraLng { get; set; }
        double LatestCameraZoom { get; set; }
        /// <summary>
        /// Keyed by Guid, mapping each id to an integer refresh interval; the unit is not fixed by
        /// this contract.
        /// </summary>
        Dictionary<Guid, int> MapRefreshRateInterval { get; set; }
        /// <summary>
        /// Locations the user searched for, per user id, most recent kept by the search screen.
        /// </summary>
        Dictionary<Guid, List<ZentaTro.SellaNia.API.Contracts.Location>> SearchedLocations { get; set; }
    }
}

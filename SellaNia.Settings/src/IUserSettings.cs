using System;
using System.ComponentModel;
using SellaNia.Maps;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.Security.Token.Models;
using ZentaTro.Services.Authentication.Models;

namespace SellaNia.Settings
{
    /// <summary>
    /// Per-user preferences; changes are announced through PropertyChanged so map and unit displays
    /// can refresh.
    /// </summary>
    public interface IUserSettings : INotifyPropertyChanged
    {
        string Email { get; set; }

        /// <summary>
        /// The signed-in user's sign-in data, application model and its decoded application
        /// token; UserImpl sets and clears them on sign-in and sign-out.
        /// </summary>
        AuthenticationModel AuthData { get; set; }

        ApplicationModel AppModel { get; set; }

        ApplicationToken AppToken { get; set; }

        /// <summary>
        /// Where the map opens: the bounds the server gives, else this position (the device's,
        /// else the branch's).
        /// </summary>
        MapBoundsDto InitialMapBounds { get; set; }

        GpsPosition InitialPosition { get; set; }

        GpsPosition BranchLocation { get; set; }

        /// <summary>
        /// The map's last visible area, stored on each map update.
        /// </summary>
        ViewPort LatestViewPort { get; set; }

        UserDetailDto UserDetail { get; set; }

        bool RememberMe { get; set; }

        /// <summary>
        /// Selects metric or imperial units for displayed values.
        /// </summary>
        bool IsMetric { get; set; }

        /// <summary>
        /// Guid.Empty is the default when no tenant has been stored.
        /// </summary>
        Guid TenantId { get; set; }

        bool IsAssetTrackerFeatureFlagEnabled { get; set; }

        bool IsSatelliteView { get; set; }

        bool WasDemoDisplayed { get; set; }

        string LastProvisionedDeviceId { get; set; }

        bool IsImpersonatedUser { get; set; }

        bool ShowPois { get; set; }

        bool ShowLabels { get; set; }

        bool ShowAssetsLabels { get; set; }

        bool ShowPatchMaps { get; set; }

        string MapType { get; set; }

        bool ShowAssetAsResourceNameFirst { get; set; }

        /// <summary>
        /// Flag recording whether the map display settings here are marked as synced.
        /// </summary>
        bool IsMapSettingsSynced { get; set; }
    }
}

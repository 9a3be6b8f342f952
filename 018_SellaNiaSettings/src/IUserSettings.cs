using System;
using System.ComponentModel;

namespace SellaNia.Settings
{
    /// <summary>
    /// Per-user preferences; changes are announced through PropertyChanged so map and unit displays
    /// can refresh.
    /// </summary>
    public interface IUserSettings : INotifyPropertyChanged
    {
        string Email { get; set; }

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

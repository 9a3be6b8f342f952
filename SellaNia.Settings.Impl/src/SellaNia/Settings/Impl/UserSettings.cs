/*
 * Holds the user's session, account and map preferences as reactive properties. ReactiveUI.Fody
 * weaves each [Reactive] setter to raise ReactiveObject change notifications. The module creates
 * the singleton through CrossSettings.Current.Bind<UserSettings>(). The parameterless constructor
 * seeds defaults for the authentication models, viewport and display flags, and the other
 * constructor only stores an ISettingsService.
 */
using System;
using ZENLANIX;
using SellaNia.Maps;
using SellaNia.Settings.Base;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.Security.Token.Models;
using ZentaTro.Services.Authentication.Models;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System.Runtime.CompilerServices;

namespace SellaNia.Settings.Impl
{
    /// <summary>
    /// The settings implementation of <see cref="IUserSettings"/>.
    /// </summary>
    public class UserSettings : ReactiveObject, IUserSettings
    {
        private readonly ISettingsService _settingsProvider;

        /// <summary>
        /// This constructor assigns no defaults, so Email, AuthData, AppToken, AppModel and
        /// LatestViewPort stay null, IsMetric stays false and TenantId is Guid.Empty.
        /// </summary>
        public UserSettings(ISettingsService settingsProvider)
        {
            _settingsProvider = settingsProvider;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserSettings"/> class.
        /// </summary>
        public UserSettings()
        {
            Email = string.Empty;
            // AuthData, AppToken and AppModel start as fresh empty objects rather than null, so
            // reading their members right after construction does not need a null check.
            AuthData = new AuthenticationModel();
            AppToken = new ApplicationToken();
            AppModel = new ApplicationModel();
            // Both positions start at 0,0 and the third argument is double.MinValue, the same
            // value UserLocalInfoServiceImpl returns when no map state is stored.
            LatestViewPort = new ViewPort(new Position(0d, 0d), new Position(0d, 0d), double.MinValue);
            RememberMe = false;
            // IsMetric is the only flag that defaults to true. RememberMe and IsSatelliteView are
            // set to false explicitly, which matches their type default.
            IsMetric = true;
            IsSatelliteView = false;
            // Guid.Empty equals the type default. Properties not assigned here, such as
            // BranchLocation, MapType, UserDetail, InitialMapBounds and LastProvisionedDeviceId,
            // start null, and the remaining bools start false.
            TenantId = Guid.Empty;
        }

        /// <inheritdoc/>
        [Reactive]
        public string Email { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public AuthenticationModel AuthData { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public ApplicationModel AppModel { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public ApplicationToken AppToken { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public bool RememberMe { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public bool IsMetric { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public ViewPort LatestViewPort { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public GpsPosition BranchLocation { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public bool IsSatelliteView { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public bool WasDemoDisplayed { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public string LastProvisionedDeviceId { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public bool ShowLabels { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public bool ShowAssetsLabels { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public bool ShowPois { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public bool ShowPatchMaps { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public string MapType { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public bool ShowAssetAsResourceNameFirst { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public bool IsMapSettingsSynced { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public MapBoundsDto InitialMapBounds { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public GpsPosition InitialPosition { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public UserDetailDto UserDetail { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public bool IsImpersonatedUser { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public Guid TenantId { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public bool IsAssetTrackerFeatureFlagEnabled { get; set; }
    }
}

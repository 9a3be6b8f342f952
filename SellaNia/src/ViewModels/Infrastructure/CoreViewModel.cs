/*
 * Base class that hands every derived view model one injected ICoreServices bundle and re-exposes
 * its members as pass-through properties, so subclasses can reach settings, repositories, services
 * and theme without holding their own references. Each property reads through Services on every
 * access instead of caching the value. Construction also configures the auth manager from that
 * bundle before any subclass constructor body runs.
 */
using ZENLANIX.Auth;
using ZENLANIX.Auth.Api.Client;
using ZENLANIX.Auth.Repositories;
using ZENLANIX.Auth.Repositories.Impl;
using ZENLANIX.Auth.ViewModels;
using SellaNia.Identity;
using SellaNia.Maps;
using SellaNia.Repositories;
using SellaNia.Services;
using SellaNia.Services.AppCenter;
using SellaNia.Services.MapData;
using SellaNia.Settings;
using SellaNia.StateServices;
using SellaNia.Themes;
using Microsoft.AppCenter.Analytics;

namespace SellaNia.ViewModels.Infrastructure
{
    public abstract class CoreViewModel : ViewModel
    {
        /// <summary>
        /// Assigned only in the constructor and read by every forwarding property below.
        /// </summary>
        public ICoreServices Services { get; }

        public IAppSettings AppSettings => Services.AppSettings;
        public IUserSettings UserSettings => Services.UserSettings;
        public IUserLocalInfoService UserLocalInfoService => Services.UserLocalInfoService;

        public SellaNia.Localization.ISellaNiaStrings Strings => Services.Strings;
        public IUser User => Services.User;
        
        public IAssetPoiDetailWebRepo AssetDetailWebRepository => Services.AssetDetailWebRepository;
        public IResourceWebRepo ResourceWebRepository => Services.ResourceWebRepository;
        public IAssetPoiWebRepository AssetPoiWebRepository => Services.AssetPoiWebRepository;
        public IProvisioningWebRepoImpl ProvisioningWebRepository => Services.ProvisioningWebRepository;
        public ISystemOptionsWebRepo SystemOptionsWebRepository => Services.SystemOptionsWebRepository;
        public ICcmWebRepository CcmWebRepository => Services.CcmWebRepository;
       
        public ITripReplayWebRepo TripReplayWebRepo => Services.TripReplayWebRepo;

        public IAssetRepository AssetRepository => Services.AssetRepository;
        public IPoiRepository PoiRepository => Services.PoiRepository;

        public IAssetPoiService AssetPoiService => Services.AssetPoiService;
        public IImageCacheService ImageCacheService => Services.ImageCacheService;

        public IGoogleMapsWebRepository GoogleMapsWebRepository => Services.GoogleMapsWebRepository;

        public ICommonStateService CommonStateService => Services.CommonStateService;

        public ITheme Theme => Services.Theme;

        public IUserDetailRepository UserDetailRepository => Services.UserDetailRepository;
        
        public IAppCenter AppCenter => Services.AppCenter;

        public IPatchMapsWebRepo PatchMapsWebRepo => Services.PatchMapsWebRepo;

        public IMapClusterService MapClusterService => Services.MapClusterService;
        /// <summary>
        /// Reads Theme.CurrentTheme at call time instead of storing it, so the result follows
        /// whatever that property holds when called.
        /// </summary>
        public IThemeConstants GetCurrentTheme()
        {
            return Theme.CurrentTheme;
        }
        
        public IUserWebRepo UserWebRepository => Services.UserWebRepo;

        protected CoreViewModel (ICoreServices services)
        {
            // Must be assigned first, because SetupAuthManager reads AppSettings, which goes
            // through Services.
            Services = services;
            SetupAuthManager(Services.AuthManager);
        }


        /// <summary>
        /// Fills in the application name and feature flags only while the manager's name is null,
        /// empty or whitespace. Once a name is set, later calls leave both the name and Features
        /// untouched.
        /// </summary>
        private void SetupAuthManager(IAuthManager manager)
        {
            if (string.IsNullOrWhiteSpace(manager.ApplicationName))
            {
                manager.ApplicationName = AppSettings.ApplicationName;
                // Replaces Features with exactly these two flags rather than adding them to
                // existing ones.
                manager.Features = FeatureFlags.SignUp | FeatureFlags.ForgotPassword;
            }
            
            
        }
    }
}

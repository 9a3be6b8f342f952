/*
 * Help screen view model exposing a base URL, gesture toggling on the navigator, and the app's
 * express-mode flag.
 */
using SellaNia.Services;
using SellaNia.Settings;
using SellaNia.Utilities;
using SellaNia.ViewModels.Infrastructure;

namespace SellaNia.ViewModels
{
    public class HelpViewModel : CoreViewModel, IMenuItemViewModel
    {
        
        private readonly ICoreServices _services;
        private readonly IAppSettings _appSettings;

        public string RootPath { get; set; }
        
        public HelpViewModel(ICoreServices services, IAppSettings appSettings) : base(services)
        {
            _services = services;
            _appSettings = appSettings;
            // Read once at construction; later base URL changes are not seen.
            RootPath = services.BaseUrl.Get();
        }

        /// <summary>
        /// Both methods pass straight to the navigator, so they must be called in pairs.
        /// </summary>
        public void EnableGestures()
        {
            _services.ViewModelNavigator.EnableGestures(true);
        }

        public void DisableGestures()
        {
            _services.ViewModelNavigator.EnableGestures(false);
        }

        /// <summary>
        /// Read from settings on every get rather than cached.
        /// </summary>
        public bool IsFcExpress { 
            get {
                return _appSettings.IsFcExpress;
            }
        }
    }
}

/*
 * Bundles eleven injected services into one object with get-only properties, so a view model can
 * take a single IAuthServices dependency. The constructor only stores each argument and checks
 * nothing, so a null argument surfaces as a null property. ViewModelsModule registers this class
 * as a single instance, so all view models share these references.
 */
using Acr.Settings;
using Acr.UserDialogs;
using ZENLANIX.Auth.Localization;
using ZENLANIX.Auth.Repositories.Impl;
using ZENLANIX.Auth.Settings;

namespace ZENLANIX.Auth.ViewModels.Services.Impl
{
    public class DefaultAuthServices : IAuthServices
    {
        public DefaultAuthServices(IUserDialogs dialogs,
                      ISettings settings,
                      IAuthTriggers triggers,
                      IValidation validation,
                      IAuthManager authManager,
                      IFCAuthNavigator navigator,
                      IFCAuthStrings strings,
                      IAuthRepository authRepository,
                      IAuthTheme authTheme,
                      IDefaultSettings defaultSettings,
                      IDefaultLocalSettings defaultLocalSettings)
        {
            Dialogs = dialogs;
            Settings = settings;
            Strings = strings;
            AuthManager = authManager;
            AuthRepository = authRepository;
            AuthTheme = authTheme;
            // The module registers DefaultAuthManager as a singleton under all its interfaces, so
            // AuthTriggers and AuthManager resolve to the same object when that class supplies
            // both.
            AuthTriggers = triggers;
            Navigator = navigator;
            Validation = validation;
            DefaultSettings = defaultSettings;
            DefaultLocalSettings = defaultLocalSettings;
        }

        public IUserDialogs Dialogs { get; }
        public ISettings Settings { get; }
        public IAuthTriggers AuthTriggers { get;  } 
        public IValidation Validation { get; }
        public IAuthManager AuthManager { get; }
        public IFCAuthNavigator Navigator { get; }
        public IAuthTheme AuthTheme { get; }
        public IFCAuthStrings Strings { get; }
        public IAuthRepository AuthRepository { get; }
        public IDefaultSettings DefaultSettings { get; }
        public IDefaultLocalSettings DefaultLocalSettings { get; }
    }
}

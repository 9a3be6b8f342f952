/*
 * Groups ten shared services behind read-only getters, so one object hands all of them to a
 * consumer. These are dialogs from Acr.UserDialogs, triggers, validation, manager, navigator,
 * theme, strings, repository and both settings stores.
 */
using Acr.UserDialogs;
using ZENLANIX.Auth.Repositories.Impl;
using ZENLANIX.Auth.Settings;
using ZENLANIX.Auth.Localization;

namespace ZENLANIX.Auth
{
    public interface IAuthServices
    {
        IUserDialogs Dialogs { get; }

        IAuthTriggers AuthTriggers { get; }

        IValidation Validation { get; }

        IAuthManager AuthManager { get; }

        IFCAuthNavigator Navigator { get; }

        IAuthTheme AuthTheme { get; }

        IFCAuthStrings Strings { get; }

        IAuthRepository AuthRepository { get; }

        IDefaultSettings DefaultSettings { get; }

        IDefaultLocalSettings DefaultLocalSettings { get; }
    }
}

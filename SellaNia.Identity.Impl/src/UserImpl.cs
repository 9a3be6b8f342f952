/*
 * Keeps the signed-in user's state by writing sign-in data into the injected user settings on
 * sign-in and clearing it again on sign-out. Whether the user is authenticated is worked out from
 * whether a stored email is present. SignIn and SignOut each finish by raising their event, and
 * TokenRefreshed fires only when InvokeTokenRefresh is called. An impersonation toast handle kept
 * on the object is disposed during sign-out.
 */
using System;
using System.Threading.Tasks;
using SellaNia.Localization;
using SellaNia.Settings;
using SellaNia.Utils.Constants;
using Acr.UserDialogs;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.Services.Authentication.Models;

namespace SellaNia.Identity.Impl
{
    /// <summary>
    /// User object implementation.
    /// </summary>
    public class UserImpl : IUser
    {
        /// <summary>
        /// The four dependencies are stored as given, with no null checks, and the members below
        /// depend on them.
        /// </summary>
        public UserImpl(IUserSettings userSettings, IUserDialogs userDialogs, ISellaNiaStrings strings, IAppSettings appSettings)
        {
            UserSettings = userSettings;
            UserDialogs = userDialogs;
            Strings = strings;
            AppSettings = appSettings;
        }

        /// <summary>
        /// SellaNia user account settings.
        /// </summary>
        public IUserSettings UserSettings { get; }
        /// <summary>
        /// Acr UserDialogs service.
        /// </summary>
        public IUserDialogs UserDialogs { get; }
        /// <summary>
        /// Localized resource strings.
        /// </summary>
        public ISellaNiaStrings Strings { get; }
        /// <summary>
        /// SellaNia app level settings.
        /// </summary>
        public IAppSettings AppSettings { get; }
        /// <summary>
        /// This property is separate from UserSettings.UserDetail, which ResetUserSettings clears;
        /// sign-out does not change this one.
        /// </summary>
        public UserDetailDto UserDetail { get; set; }

        /// <inheritdoc />
        public void SignIn(string email, ApplicationModel appModel, SellaNia.Settings.AuthenticationModel authData, bool rememberMe, bool isImpersonatedUser)
        {
            //update user settings
            UserSettings.Email = email;
            UserSettings.AuthData = authData;
            UserSettings.AppModel = appModel;
            UserSettings.RememberMe = rememberMe;
            UserSettings.IsImpersonatedUser = isImpersonatedUser;

            // set application id in app settings
            SetApplicationId(appModel);
            // Raised last so handlers see the stored settings and the IsCaldeZa flag already
            // updated.
            SignedIn?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc />
        public async Task SignOut(SignOutReason reason)
        {
            // Settings are cleared before SignedOut is raised, so handlers already see
            // IsAuthenticated as false.
            ResetUserSettings();

            if (ImpersonationToast != null)
            {
                ImpersonationToast.Dispose();
                // Setting the handle to null after disposing it means a later sign-out skips the
                // dispose step.
                ImpersonationToast = null;
            }
            SignedOut?.Invoke(this, reason);
        }

        public void InvokeTokenRefresh()
        {
            TokenRefreshed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// An empty or whitespace email counts as signed out, and ResetUserSettings stores an empty
        /// string, so this becomes false after SignOut.
        /// </summary>
        public bool IsAuthenticated => !string.IsNullOrWhiteSpace(UserSettings.Email);

        public IDisposable ImpersonationToast { get; set; }

        public event EventHandler SignedIn;
        public event EventHandler<SignOutReason> SignedOut;
        public event EventHandler TokenRefreshed;

        /// <summary>
        /// Also clears InitialPosition, InitialMapBounds and UserDetail, which SignIn never sets.
        /// </summary>
        private void ResetUserSettings()
        {
            UserSettings.Email = string.Empty;
            UserSettings.AuthData = null;
            UserSettings.AppModel = null;
            UserSettings.RememberMe = false;
            UserSettings.InitialPosition = null;
            UserSettings.InitialMapBounds = null;
            UserSettings.UserDetail = null;
        }

        /// <summary>
        /// appModel must not be null, because its ApplicationId is read directly.
        /// </summary>
        private void SetApplicationId(ApplicationModel appModel)
        {
            // Set the IsCaldeZa application id for app settings
            AppSettings.IsCaldeZa = appModel.ApplicationId.Equals(AppConstants.CaldeZaAppId);
        }
    }
}

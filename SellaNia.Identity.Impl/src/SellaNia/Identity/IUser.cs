using System;
using System.Threading.Tasks;
using ZentaTro.Services.Authentication.Models;

namespace SellaNia.Identity
{
    /// <summary>
    /// The signed-in user: signing in and out stores and clears the user's settings, and the events
    /// tell the HTTP clients, the menu and the app to follow.
    /// </summary>
    public interface IUser
    {
        bool IsAuthenticated { get; }

        IDisposable ImpersonationToast { get; set; }

        void SignIn(string email, ApplicationModel appModel, SellaNia.Settings.AuthenticationModel authData, bool rememberMe, bool isImpersonatedUser = false);

        Task SignOut(SignOutReason reason);

        /// <summary>
        /// Raises TokenRefreshed after a new application token was stored.
        /// </summary>
        void InvokeTokenRefresh();

        event EventHandler SignedIn;

        event EventHandler<SignOutReason> SignedOut;

        event EventHandler TokenRefreshed;
    }
}

/*
 * Numbered from 1, so zero matches no reason. FirstTime is IAuthManager's default login argument.
 */
namespace ZENLANIX.Auth
{
    public enum LoginReason
    {
        FirstTime = 1,
        Back,
        SignedOut,
        KickedOut,
        UserLoggedOut,
        OAuthRefreshFailed,
        BackFromRegistration,
        EmailMismatch,
        Logout,
        SignInNeeded,
        SessionExpired,
        FirstTimeLogin,
        Cancel
    }
}

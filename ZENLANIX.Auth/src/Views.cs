/*
 * Numbered 0 to 4, unlike FcAuthScreenType, which starts at 1.
 */
namespace ZENLANIX.Auth
{
    public enum Views
    {
        Login,
        ForgotPassword,
        ChangePassword,
        Terms,
        SupportLogin
    }
}

/*
 * Screen kinds are numbered from 1, so default zero names none.
 */
namespace ZENLANIX.Auth
{
    public enum FcAuthScreenType
    {
        Login = 1,
        ForgotPassword,
        ChangePassword,
        Terms,
        Unknown,
        SupportLogin
    }
}

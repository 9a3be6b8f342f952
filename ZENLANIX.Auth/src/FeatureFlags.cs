using System;

namespace ZENLANIX.Auth
{
    /// <summary>
    /// Bit flags; All is 31 and must be widened when a new flag is added. ChangePassword is the
    /// name the app gives the password link, so it is the same flag as ForgotPassword.
    /// </summary>
    [Flags]
    public enum FeatureFlags
    {
        SignUp = 1 << 0, //1
        RememberMe = 1 << 1, //2
        ForgotPassword = 1 << 2, //4
        GetStarted = 1 << 3, //8
        Help = 1 << 4, //16
        ChangePassword = ForgotPassword,
        Default = 0,
        All = SignUp | RememberMe | ForgotPassword | GetStarted | Help
    }
}

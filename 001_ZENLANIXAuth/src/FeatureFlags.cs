using System;

namespace ZENLANIX.Auth
{
    /// <summary>
    /// Bit flags; All is 15 and must be widened when a new flag is added.
    /// </summary>
    [Flags]
    public enum FeatureFlags
    {
        SignUp = 1 << 0, //1
        RememberMe = 1 << 1, //2
        ForgotPassword = 1 << 2, //4
        GetStarted = 1 << 3, //8
        All = SignUp | RememberMe | ForgotPassword | GetStarted
    }
}

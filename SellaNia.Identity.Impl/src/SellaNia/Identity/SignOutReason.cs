namespace SellaNia.Identity
{
    /// <summary>
    /// Why the user was signed out: the user asked, the stored sign-in was refused, or the first
    /// sync after sign-in failed.
    /// </summary>
    public enum SignOutReason
    {
        UserInitiated,
        AuthenticationFailed,
        Conflict
    }
}

/*
 * Lists four app icon choices, numbered 0 to 3 by order.
 */
namespace ZENLANIX.Auth
{
    public enum DisplayedAppIcon
    {
        Inspect,
        TaskTracker,
        DriverLogin,
        ZentaTroMobile
    }
}

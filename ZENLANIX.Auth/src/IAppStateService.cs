/*
 * Foreground state is settable; the two platform checks are read-only.
 */
namespace ZENLANIX.Auth
{
    public interface IAppStateService
    {
        bool IsAppInForeground { get; set; }

        bool IsIOS { get; }

        bool IsAndroid { get; }
    }
}

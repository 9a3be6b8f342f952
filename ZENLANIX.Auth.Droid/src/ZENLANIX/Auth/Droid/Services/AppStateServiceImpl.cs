/*
 * Reports Android as the platform and keeps a foreground flag that is set from outside.
 */
namespace ZENLANIX.Auth.Droid.Services
{
    public class AppStateServiceImpl : IAppStateService
    {
        public bool IsAppInForeground { get; set; }

        public bool IsIOS => false;

        public bool IsAndroid => true;
    }
}

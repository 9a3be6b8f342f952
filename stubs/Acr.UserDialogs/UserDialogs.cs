// Stand-in for Acr.UserDialogs' UserDialogs: the app-wide dialog service. There is no screen to
// draw on, so the instance records every dialog (see RecordedUserDialogs).
namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new RecordedUserDialogs();

        /// <summary>On Android the app hands over its Application to show dialogs in its activities.</summary>
        public static void Init(Android.App.Application application)
        {
        }
    }
}

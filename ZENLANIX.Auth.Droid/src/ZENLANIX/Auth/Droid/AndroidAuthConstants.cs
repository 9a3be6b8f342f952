/*
 * Defines the intent extra keys that the navigator writes and the embedding helper reads, and the
 * controller interface giving the top activity and the activity type to launch.
 */
using Android.App;

namespace ZENLANIX.Auth.Droid
{
    public static class AndroidAuthConstants
    {
        public const string ViewModelType = "VIEW_MODEL_TYPE";
        public const string Args = "ARGS";
        public const string ArgsType = "ARGS_TYPE";
    }

    public interface IAndroidActivityController
    {
        global::Android.Support.V7.App.AppCompatActivity GetTopActivity();
        System.Type GetAuthActivityType();
    }
}

// Stand-in for the Android support library's AppCompatActivity, the base of Forms' activity.
namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}

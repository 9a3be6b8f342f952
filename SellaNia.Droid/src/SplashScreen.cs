/*
 * Launcher activity that shows the splash theme and at once starts MainActivity. NoHistory takes
 * it off the back stack once it is left, so pressing back in MainActivity never returns here.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Xamarin.Forms;
using Android.OS;

using Plugin.CurrentActivity;

using Autofac;
using SellaNia.Services;

namespace SellaNia.Droid
{
    /// <summary>
    /// Splash screen
    /// </summary>
    [Activity(
         Label = "@string/ApplicationName",
         Theme = "@style/SellaNia.Splash",
         MainLauncher = true,
         NoHistory = true,
         ScreenOrientation = ScreenOrientation.Portrait,
         ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SplashScreen : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);           
            
            // No content view is set, so only the splash theme's window shows until MainActivity
            // appears.
            StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));            
        }

        /// <summary>
        /// Back is swallowed so the user cannot leave during the splash.
        /// </summary>
        public override void OnBackPressed()
        {
            //do nothing
        }
    }
}

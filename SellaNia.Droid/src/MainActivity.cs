/*
 * Hosts the whole Xamarin.Forms app in one Android activity. OnCreate resolves settings and the
 * theme from FCApplication.Container, so the application's OnCreate must already have run. It
 * keeps the secure-window flag in step with two settings, sets up the window and toolbar layouts,
 * and initializes Forms and its plugins before LoadApplication starts the shared App. The hardware
 * back button goes to a shared state service, and the toolbar home button goes to the current
 * page's custom back action. Permission results are passed on to the permissions plugin.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Autofac;
using ZENLANIX.Auth.Settings;
using SellaNia.Settings;
using SellaNia.StateServices;
using SellaNia.Themes;
using SellaNia.UI;
using FFImageLoading.Forms.Platform;
using ImageCircle.Forms.Plugin.Droid;
using Plugin.CrossPlatformTintedImage.Android;
using Plugin.CurrentActivity;
using Plugin.Iconize;
using Plugin.Iconize.Fonts;
using Plugin.Permissions;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps.Android;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using ZXing.Net.Mobile.Forms.Android;

namespace SellaNia.Droid
{
    [Activity(Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, LaunchMode = LaunchMode.SingleTask, Exported = false)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            var appSettings = FCApplication.Container.Resolve<IAppSettings>();
            var defaultSettings = FCApplication.Container.Resolve<IDefaultSettings>();

            CrossCurrentActivity.Current.Activity = this;

            // WhenAnyValue emits the current value on subscribing and again on each change, so the
            // flag is set at once. Each subscription reads the other setting's current value,
            // which means a change to either one recomputes the flag.
            defaultSettings.WhenAnyValue(x => x.ActiveDataCenter).Subscribe(activeDataCenter => setSecureWindow(appSettings.Environment, activeDataCenter.Value.Key));
            appSettings.WhenAnyValue(x => x.Environment).Subscribe(env => setSecureWindow(env, defaultSettings.ActiveDataCenter.Value.Key));

            // Custom tab bar and toolbar layouts for Forms; the same resource ids go to
            // IconControls.Init below.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            // The theme supplies a colour string; ParseColor throws if the string is not a valid
            // colour.
            Window.SetStatusBarColor(global::Android.Graphics.Color.ParseColor(FCApplication.Container.Resolve<ITheme>().StatusBarBackground));

            base.OnCreate(bundle);

            // Locks portrait even though the manifest declares that orientation changes are
            // handled by the activity.
            this.RequestedOrientation = ScreenOrientation.Portrait;

            CachedImageRenderer.Init(true);

            // Forms and each renderer or plugin are initialized before LoadApplication so that
            // pages can use them.
            Forms.Init(this, bundle);

            global::Xamarin.FormsGoogleMaps.Init(this, bundle);

            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            Iconize.With(new MaterialModule());
            global::FormsPlugin.Iconize.Droid.IconControls.Init(ToolbarResource, TabLayoutResource);
            ImageCircleRenderer.Init();

            TintedImageRenderer.Init();

            // The app receives the same container, so shared and platform code resolve the same
            // registrations.
            LoadApplication(new App(FCApplication.Container));

            // The window resizes when the soft keyboard opens, so inputs stay visible instead of
            // being panned off.
            global::Xamarin.Forms.Application.Current.On<global::Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Completes the permission plugin's pending requests with the user's answer.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override void OnBackPressed()
        {
            var commonStatService = FCApplication.Container.Resolve<ICommonStateService>();
            // Base is not called, so the activity is not finished by default; the shared state
            // service decides what back does.
            commonStatService.OnDidAndroidBackButtonPressed();
        }

        /// <summary>
        /// This code is needed, because Xamarin.Forms does not handle correct on <see cref="global::Xamarin.Forms.ToolbarItem"/>.
        /// Internal click event will be propagated to <see cref="Xamarin.Forms.ToolbarItem.Clicked"/> on a different LayoutResource Id.
        /// With that on press, press event will be send twice.
        /// This code will avoid that some ToolBarItems will be defined that way, that clicked event will be send twice.
        /// Suggested code implementation on https://github.com/xamarin/Xamarin.Forms/issues/10461
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home is the toolbar's up or back arrow.
            if (item.ItemId == global::Android.Resource.Id.Home)
            {
                // The cast throws if the top page is not an SellaNia ContentPage. An empty stack
                // gives null, which falls through to the base handler.
                var page = (SellaNia.UI.Pages.ContentPage)global::Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
                if (page?.CustomBackButtonAction != null)
                {
                    page?.CustomBackButtonAction();
                    // Base is skipped here, so Forms' own back navigation does not also run after
                    // the page's action.
                    return false;
                }
                else
                {
                    return base.OnOptionsItemSelected(item);
                }
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Sets FLAG_SECURE, which blocks screenshots and screen capture, only for the pair
        /// "Production" and "Europe"; every other pair clears it.
        /// </summary>
        private void setSecureWindow(string environment, string activeDataCenterKey)
        {
            if (environment == "Production" && activeDataCenterKey == "Europe")
                Window.AddFlags(WindowManagerFlags.Secure);
            else
                Window.ClearFlags(WindowManagerFlags.Secure);
        }
    }
}

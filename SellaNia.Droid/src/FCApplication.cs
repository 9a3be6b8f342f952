/*
 * Sets up process-wide services when the Android process starts, and counts started activities to
 * tell when the app enters or leaves the foreground. OnCreate wires crash reporting into App
 * Center, starts it, initializes dialogs and finally builds the Autofac container, which the crash
 * handlers, the lifecycle callbacks and MainActivity all resolve from. The first activity start
 * marks the app as in the foreground. The last activity stop, when it is not a configuration
 * change, removes update popups and marks the app as in the background. Each resume back from the
 * background, but not the launch resume, schedules an update check two seconds later.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Autofac;
using Autofac.Core;
using ZENLANIX.Auth;
using ZENLANIX.Auth.Settings;
using ZENLANIX.Auth.Update;
using SellaNia.Services.AppCenter;
using SellaNia.Utils.Constants;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace SellaNia.Droid
{
    [Application]
    public class FCApplication : global::Android.App.Application, global::Android.App.Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Assigned only at the end of OnCreate, so everything that resolves from it expects
        /// OnCreate to have finished.
        /// </summary>
        public static IContainer Container { get; private set; }
        /// <summary>
        /// Number of activities between OnActivityStarted and OnActivityStopped; 1 means one is
        /// visible and 0 means none is.
        /// </summary>
        int _activityReferences;
        /// <summary>
        /// Copied from the most recently stopped activity, so a stop and restart caused by rotation
        /// is not treated as leaving the app.
        /// </summary>
        bool _isActivityChangingConfigurations;
        /// <summary>
        /// Lets the first qualifying resume, the launch itself, pass without an update check.
        /// </summary>
        bool _isSkipOnce = true;

        public FCApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // From here on, every activity's lifecycle events arrive in the callbacks below.
            RegisterActivityLifecycleCallbacks(this);

            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
            {
                var appCenter = Container.Resolve<IAppCenter>();
                // This only stores extra data; GetErrorAttachments reads it back when the crash
                // report is sent.
                appCenter.StoreCrashExtraInfo();
            };

            Crashes.GetErrorAttachments = (ErrorReport report) =>
            {
                var appCenter = Container.Resolve<IAppCenter>();
                // The stored text travels with each crash report as the attachment extraInfo.txt.
                return new[] { ErrorAttachmentLog.AttachmentWithText(appCenter.GetExtraInfoForCrashes(), "extraInfo.txt") };
            };

            AppCenter.Start(AppConstants.AppCenterAndroidApiKey, typeof(Analytics), typeof(Crashes));

            // Limits connections made through ServicePointManager to TLS 1.2.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            Acr.UserDialogs.UserDialogs.Init(this);

            var containterBuilder = new ContainerBuilder();
            containterBuilder.RegisterModule(new PlatformModule());

            Container = containterBuilder.Build();
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
            // For example, leaving and returning takes the counter from 0 back to 1 in
            // OnActivityStarted, so this resume sees 1 with no configuration change.
            if (_activityReferences == 1 && !_isActivityChangingConfigurations && Container.TryResolve<IUpdateSupportService>(out IUpdateSupportService updateSupportService))
            {
                if (_isSkipOnce)
                    _isSkipOnce = false;
                else
                {
                    // Waits 2000 ms off the UI thread, then marshals back to it; the task the
                    // check returns is not awaited.
                    System.Threading.Tasks.Task.Delay(2000).ContinueWith((task) =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            updateSupportService.CheckAppUpdateStatusAsync(true);
                        });
                    });
                }
            }
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
            // Pre-increment, so only the change from 0 to 1 marks the app as foreground.
            if (++_activityReferences == 1)
            {
                if (Container.TryResolve(out IAppStateService appStateService))
                {
                    appStateService.IsAppInForeground = true;
                }
            }
        }

        public void OnActivityStopped(Activity activity)
        {
            // Recorded before the decrement so both this test and the next resume know whether
            // this stop was a configuration change.
            _isActivityChangingConfigurations = activity.IsChangingConfigurations;

            if (--_activityReferences == 0 && !_isActivityChangingConfigurations)
            {
                Container.TryResolve(out IUpdateSupportService updateSupportService);
                updateSupportService.RemoveAllPopups();

                if (Container.TryResolve(out IAppStateService appStateService))
                {
                    appStateService.IsAppInForeground = false;
                }
            }
        }
    }
}

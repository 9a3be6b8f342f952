using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Plugin.CurrentActivity;
using ReactiveUI;
using SellaNia.Droid;
using SellaNia.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using ZENLANIX.Auth.XamarinForms.Pages;

namespace SellaNia.Tests
{
    /// <summary>
    /// The program started as Android starts it (stubs/AndroidHost: FCApplication, the launcher
    /// SplashScreen, MainActivity), on the tests' main thread, against the server stand-in.
    /// </summary>
    [Collection(TestDataDir.Collection)]
    public class StartTests
    {
        [Fact]
        public Task TheFirstPageIsTheLoginWithNoStoredSessionAndTheMapWithOne() => MainThread.Run(async () =>
        {
            CoreModuleTests.Build(signIn: false).Dispose();
            Assert.IsType<LoginPage>(await Start());

            using (await DataJobsTests.SignedIn())
            {
            }
            Assert.IsType<TrackingMapPage>(await Start());
        });

        /// <summary>
        /// Starts the program and returns the first page it puts on screen; once the requests of
        /// its start are answered, closes its activity as the user leaves it, and gives later tests
        /// back their main-thread scheduler.
        /// </summary>
        static async Task<Page> Start()
        {
            var scheduler = RxApp.MainThreadScheduler;
            Page first = null;
            EventHandler shown = (sender, e) => first ??= Platform.PageOnScreen;
            Platform.PageOnScreenChanged += shown;
            try
            {
                AndroidHost.Program.Start(typeof(FCApplication).Assembly);
                await Until(() => first != null);
                var quiet = 0;
                await Until(() => (quiet = Volatile.Read(ref _requests) == 0 ? quiet + 1 : 0) == 5);
                CrossCurrentActivity.Current.Activity?.Finish();
                await Until(() => Platform.PageOnScreen == null);
                return first;
            }
            finally
            {
                Platform.PageOnScreenChanged -= shown;
                RxApp.MainThreadScheduler = scheduler;
            }
        }

        /// <summary>HTTP requests in flight, counted by HttpClient's own activities.</summary>
        static int _requests;

        static StartTests() => ActivitySource.AddActivityListener(new ActivityListener
        {
            ShouldListenTo = source => source.Name == "System.Net.Http",
            Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.AllData,
            ActivityStarted = _ => Interlocked.Increment(ref _requests),
            ActivityStopped = _ => Interlocked.Decrement(ref _requests),
        });

        static async Task Until(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (!condition() && DateTime.UtcNow < deadline)
                await Task.Delay(20);
        }
    }
}

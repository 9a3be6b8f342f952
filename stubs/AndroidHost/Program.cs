// Stand-in for Android's part in starting the app (see shared/DESIGN.md, "Start"): the process
// start makes this thread the main thread, creates the app's Application (the class marked
// [Application]) and runs its OnCreate, starts the activity marked MainLauncher and runs the main
// loop, printing the page on screen each time it changes. The app is the assembly SellaNia.Droid
// beside the program, as the app's package is installed beside Android's.
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    public static class Program
    {
        public static void Main()
        {
            Platform.PageOnScreenChanged += (sender, e) => Console.WriteLine("On screen: " + Describe(Platform.PageOnScreen));
            Start(Assembly.Load("SellaNia.Droid"));
            Looper.MainLooper.Loop();
        }

        /// <summary>
        /// Starts the app on the calling thread, which becomes (or must be) the main thread; the
        /// launcher activity is created once the main loop runs. Returns the app's Application.
        /// </summary>
        public static Android.App.Application Start(Assembly app)
        {
            if (Looper.MainLooper == null)
                Looper.PrepareMainLooper();
            else if (!Looper.MainLooper.IsCurrentThread)
                throw new InvalidOperationException("The app starts on the main thread.");
            // ReactiveUI's Android build schedules its main-thread work on the main looper.
            RxApp.MainThreadScheduler = new SynchronizationContextScheduler(SynchronizationContext.Current, false);

            var types = app.GetTypes();
            var applicationType = types.Single(t => t.IsDefined(typeof(ApplicationAttribute)));
            var application = (Android.App.Application)Activator.CreateInstance(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            Android.App.Application.Context = application;
            application.OnCreate();

            var launcher = types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            application.StartActivity(new Intent(application, launcher));
            return application;
        }

        static string Describe(Page page) =>
            page == null ? "(none)" : page.GetType().FullName + (string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\"");
    }
}

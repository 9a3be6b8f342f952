// Stand-in for Xamarin.Forms.Platform.Android's Forms class: Forms.Init gives Xamarin.Forms its
// platform. Here that platform is headless (HeadlessPlatform.cs): the main thread is the main
// Looper's, and nothing is drawn.
using System;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static bool _initialized;

        /// <summary>The activity that last called Init.</summary>
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Android.Content.Context Context { get; private set; }

        /// <summary>
        /// Called on the main thread from each activity's OnCreate. The first call makes the
        /// calling thread the main thread when no main Looper was prepared yet, and sets up
        /// Device and the system resources; pages can be created from then on.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            Context = activity;
            if (_initialized)
                return;
            if (Looper.MainLooper == null)
                Looper.PrepareMainLooper();
            Device.PlatformServices = new HeadlessPlatformServices(Looper.MainLooper);
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResourcesProvider>();
            _initialized = true;
        }
    }
}

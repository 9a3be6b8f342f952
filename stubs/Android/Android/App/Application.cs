// Stand-in for Mono.Android's Android.App.Application: the process-wide application context. The
// host creates the app's Application, makes it the context and calls OnCreate; activities report
// their lifecycle to the callbacks registered here.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public class Application : Android.Content.Context
    {
        static Android.Content.Context _context;
        readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public Application()
        {
        }

        /// <summary>The constructor Android's runtime calls; there is no Java object behind it here.</summary>
        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        /// <summary>The application context; the host sets it when it creates the application.</summary>
        public static Android.Content.Context Context
        {
            get => _context ??= new Application();
            set => _context = value;
        }

        /// <summary>Called once when the process starts, before any activity.</summary>
        public virtual void OnCreate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _callbacks.Add(callback);

        internal void DispatchActivityLifecycle(Action<IActivityLifecycleCallbacks> call)
        {
            foreach (var callback in _callbacks.ToArray())
                call(callback);
        }

        /// <summary>Told of each step of every activity's lifecycle.</summary>
        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }
}

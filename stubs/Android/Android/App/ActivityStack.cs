// Stand-in for Android's activity manager, for the app's one task: StartActivity creates the
// activity the intent names and runs its lifecycle on the main thread (OnCreate, OnStart,
// OnResume), after pausing the one on top, which is then stopped, and destroyed when its
// [Activity] says NoHistory. Finish and MoveTaskToBack go the other way.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.OS;

namespace Android.App
{
    static class ActivityStack
    {
        static readonly List<Activity> Activities = new List<Activity>();
        static readonly HashSet<Activity> Started = new HashSet<Activity>();
        static Activity _resumed;

        static Activity Top => Activities.Count > 0 ? Activities[Activities.Count - 1] : null;

        /// <summary>Like Android, starts the activity once the main thread gets to it.</summary>
        public static void Start(Intent intent) => MainLooper.Post(() =>
        {
            var previous = Top;
            Pause(previous);
            var activity = (Activity)Activator.CreateInstance(intent.ActivityType);
            Activities.Add(activity);
            activity.PerformCreate(null);
            Show(activity);
            if (previous == null)
                return;
            Stop(previous);
            if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                Destroy(previous);
        });

        public static void Finish(Activity activity) => MainLooper.Post(() =>
        {
            if (!Activities.Contains(activity))
                return;
            var wasTop = activity == Top;
            Pause(activity);
            if (wasTop && Activities.Count > 1)
                Show(Activities[Activities.Count - 2]);
            Stop(activity);
            Destroy(activity);
        });

        public static void MoveTaskToBack() => MainLooper.Post(() =>
        {
            Pause(Top);
            Stop(Top);
        });

        static Looper MainLooper
        {
            get
            {
                if (Looper.MainLooper == null)
                    Looper.PrepareMainLooper();
                return Looper.MainLooper;
            }
        }

        static void Show(Activity activity)
        {
            if (Started.Add(activity))
                activity.PerformStart();
            activity.PerformResume();
            _resumed = activity;
        }

        static void Pause(Activity activity)
        {
            if (activity == null || activity != _resumed)
                return;
            _resumed = null;
            activity.PerformPause();
        }

        static void Stop(Activity activity)
        {
            if (activity != null && Started.Remove(activity))
                activity.PerformStop();
        }

        static void Destroy(Activity activity)
        {
            Activities.Remove(activity);
            activity.PerformDestroy();
        }
    }
}

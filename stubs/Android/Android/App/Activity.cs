// Stand-in for Mono.Android's Android.App.Activity: a screen of the app, a Context of its own.
// Its lifecycle methods are run by the activity stack (ActivityStack.cs) on the main thread; the
// base methods report each step to the application's lifecycle callbacks, as Android's do.
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
        public Application Application => Application.Context as Application;

        public Window Window { get; } = new Window();

        public ScreenOrientation RequestedOrientation { get; set; }

        /// <summary>This host never recreates an activity for a configuration change.</summary>
        public bool IsChangingConfigurations => false;

        protected virtual void OnCreate(Bundle savedInstanceState) => Application?.DispatchActivityLifecycle(c => c.OnActivityCreated(this, savedInstanceState));

        protected virtual void OnStart() => Application?.DispatchActivityLifecycle(c => c.OnActivityStarted(this));

        protected virtual void OnResume() => Application?.DispatchActivityLifecycle(c => c.OnActivityResumed(this));

        protected virtual void OnPause() => Application?.DispatchActivityLifecycle(c => c.OnActivityPaused(this));

        protected virtual void OnStop() => Application?.DispatchActivityLifecycle(c => c.OnActivityStopped(this));

        protected virtual void OnDestroy() => Application?.DispatchActivityLifecycle(c => c.OnActivityDestroyed(this));

        /// <summary>The back key: by default the activity finishes.</summary>
        public virtual void OnBackPressed() => Finish();

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        /// <summary>Closes the activity; the one below it comes back.</summary>
        public void Finish() => ActivityStack.Finish(this);

        /// <summary>Sends the app to the background: its activity on top is paused and stopped.</summary>
        public bool MoveTaskToBack(bool nonRoot)
        {
            ActivityStack.MoveTaskToBack();
            return true;
        }

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
    }
}

// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity: the activity that shows a
// Forms application. LoadApplication puts the application's pages on screen (Platform.cs); the
// activity's start, restart and stop are the application's start, resume and sleep; once it is
// destroyed, the application's pages are off screen.
using System;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        global::Xamarin.Forms.Application _application;
        bool _started;

        /// <summary>The layout of the tab bar; the app sets it before OnCreate.</summary>
        public static int TabLayoutResource { get; set; }

        /// <summary>The layout of the toolbar; the app sets it before OnCreate.</summary>
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(global::Xamarin.Forms.Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            global::Xamarin.Forms.Application.SetCurrentApplication(application);
            Platform.Show(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (_application == null)
                return;
            if (_started)
                _application.SendResume();
            else
            {
                _started = true;
                _application.SendStart();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            _application?.SendSleep();
        }

        /// <summary>As the activity's views leave the window, the application's pages disappear.</summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_application != null)
                Platform.Hide(_application);
        }
    }
}

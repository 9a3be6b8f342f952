// Stand-in for Mono.Android's [Application] and [Activity] attributes, from which Android's build
// writes the manifest: the host finds the app's Application and its launcher activity by them.
using System;
using Android.Content.PM;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        /// <summary>The activity the launcher starts.</summary>
        public bool MainLauncher { get; set; }
        /// <summary>The activity is closed once another one covers it.</summary>
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }
}

// Stand-in for Mono.Android's Android.Content.PM enums that activities are declared and answered with.
using System;

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    /// <summary>The answer to a permission request.</summary>
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

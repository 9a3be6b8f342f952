// Stand-in for Mono.Android's Android.Views.Window: an activity's window keeps its flags and
// status bar colour; nothing is drawn.
using System;
using Android.Graphics;

namespace Android.Views
{
    public class Window
    {
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

        public Color StatusBarColor { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;

        public void SetStatusBarColor(Color color) => StatusBarColor = color;
    }

    public class WindowManagerLayoutParams
    {
        public WindowManagerFlags Flags { get; set; }
    }

    [Flags]
    public enum WindowManagerFlags
    {
        /// <summary>No screenshots or screen recording of the window.</summary>
        Secure = 0x2000,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000)
    }

    /// <summary>An item of the action bar's menu; the up (back) arrow is Android.Resource.Id.Home.</summary>
    public interface IMenuItem
    {
        int ItemId { get; }
    }
}

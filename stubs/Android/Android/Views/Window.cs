// Stand-in for Mono.Android's Android.Views.Window: an activity's window. Nothing is drawn here,
// so its flags and status bar colour go nowhere.
using System;
using Android.Graphics;

namespace Android.Views
{
    public class Window
    {
        public void AddFlags(WindowManagerFlags flags)
        {
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
        }

        public void SetStatusBarColor(Color color)
        {
        }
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

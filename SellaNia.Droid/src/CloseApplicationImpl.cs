/*
 * Implements ICloseApplication by moving the app's whole task to the background instead of
 * finishing its activities.
 */
using SellaNia.Services;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using Plugin.CurrentActivity;


namespace SellaNia.Droid
{
    public class CloseApplicationImpl : ICloseApplication
    {
        public void CloseApplication()
        {
            var activity = (Activity)Xamarin.Forms.Forms.Context;
            // Passing true moves the task back even when this activity is not the root of its
            // task.
            activity.MoveTaskToBack(true);
        }        
    }
}

/*
 * Implements IBaseUrl by returning a fixed file URI pointing at the Android app's bundled asset
 * folder.
 */
using Autofac;
using Android.App;
using Android.Content.PM;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Android.Content;

using SellaNia.Services;

namespace SellaNia.Droid
{
    public class BaseUrlImpl : IBaseUrl
    {
        public string Get()
        {
            return "file:///android_asset/";
        }
    }
}

/*
 * Android effect, resolved as "Xamarin.Toolkit.Effects.ViewBlur", that gives the first child of
 * the native container a white background at alpha 230 of 255 when attached. Detaching changes
 * nothing, so the colour stays.
 */
using System;
using System.Diagnostics;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Toolkit.Effects.Droid;

[assembly: ResolutionGroupName("Xamarin.Toolkit.Effects")]
[assembly: ExportEffect(typeof(ViewBlur), nameof(ViewBlur))]
namespace Xamarin.Toolkit.Effects.Droid
{
    public class ViewBlur : PlatformEffect
    {
        protected override void OnAttached()
        {
            if (Container != null)
            {
                try
                {
                    // If the container has no children, GetChildAt returns null and the exception
                    // is caught below.
                    Container.GetChildAt(0).SetBackgroundColor(new global::Android.Graphics.Color(255, 255, 255, 230));
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.StackTrace);
                }
            }
        }

        protected override void OnDetached()
        {
        }
    }
}

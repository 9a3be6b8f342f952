/*
 * Android renderer for the Xamarin.Forms DatePicker that removes the native text field's underline
 * background, margins and padding, so the picker draws borderless and flush with its layout.
 */
using Android.Content;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SellaNia.Droid.CustomRenderers
{
    public class BorderlessDatePickerRenderer : DatePickerRenderer
    {
        public BorderlessDatePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);

            // Styling runs only on the first attachment, when there is no previous element.
            if (e.OldElement == null)
            {
                Control.SetSingleLine();
                Control.Background = null;

                // Copies the control's current layout params so its width and height are kept
                // while the margins are zeroed.
                var layoutParams = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                layoutParams.SetMargins(0, 0, 0, 0);
                LayoutParameters = layoutParams;
                Control.LayoutParameters = layoutParams;
                Control.SetPadding(0, 0, 0, 0);
                SetPadding(0, 0, 0, 0);
            }
        }
    }
}

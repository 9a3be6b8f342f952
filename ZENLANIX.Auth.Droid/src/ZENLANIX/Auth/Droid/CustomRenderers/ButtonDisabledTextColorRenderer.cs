/*
 * Gives the native Android button a text color state list, black when enabled and light gray when
 * disabled, and forces its text to be single-line and all caps.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Android.Widget.Button;

namespace ZENLANIX.Auth.Droid.CustomRenderers
{
    public class ButtonDisabledTextColorRenderer : ButtonRenderer
    {
        public ButtonDisabledTextColorRenderer() : base()
        { }

        public ButtonDisabledTextColorRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            // Control can be null when no native button exists for the element, so the styling
            // runs only once there is one to apply it to.
            if (Control != null)
            {
                var defaultTextColor = Control.TextColors;

                // A negative attribute ID matches a state that is absent, so the second row
                // matches disabled buttons. Rows are checked in order, and each row takes the
                // color at the same index in colors.
                int[][] states = new int[][] {
                    new int[] { global::Android.Resource.Attribute.StateEnabled }, // enabled
                    new int[] {-global::Android.Resource.Attribute.StateEnabled }  // disabled
                };

                int[] colors = new int[] {
                    global::Android.Graphics.Color.Black,
                    global::Android.Graphics.Color.Rgb(165, 165, 165)
                };

                ColorStateList myList = new ColorStateList(states, colors);

                Control.SetTextColor(myList);
                Control.SetAllCaps(true);
                Control.SetMaxLines(1);
                Control.SetSingleLine(true);
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
        }
    }
}

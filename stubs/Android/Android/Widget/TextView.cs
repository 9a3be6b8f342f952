// Stand-in for Mono.Android's Android.Widget text views (TextView, Button, EditText): the text
// size is set in sp and read in pixels, as on Android, and the paint measures text for it; the
// colours are kept; nothing is drawn, so line and caps settings go nowhere.
using Android.Content;
using Android.Content.Res;
using Android.Graphics;

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public TextView(Context context) : base(context)
        {
        }

        public Paint Paint { get; } = new Paint();

        /// <summary>Set in sp; read back in pixels.</summary>
        public float TextSize
        {
            get => Paint.TextSize;
            set => Paint.TextSize = value * Resources.System.DisplayMetrics.ScaledDensity;
        }

        public ColorStateList TextColors { get; private set; }

        public void SetTypeface(Typeface tf, TypefaceStyle style) => Paint.SetTypeface(tf);

        public void SetTextColor(ColorStateList colors) => TextColors = colors;

        public void SetAllCaps(bool allCaps)
        {
        }

        public void SetMaxLines(int maxLines)
        {
        }

        public void SetSingleLine()
        {
        }

        public void SetSingleLine(bool singleLine)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }
}

// Stand-in for Mono.Android's Android.Views.View and ViewGroup: the native views behind renderers
// and effects. The headless platform creates none of them and draws nothing, so colours, padding
// and margins set on them go nowhere.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public class View
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Drawable Background { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public void SetBackgroundColor(Color color)
        {
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        /// <summary>The child at the index; no views are laid out here, so there is none.</summary>
        public View GetChildAt(int index) => null;

        public class LayoutParams
        {
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(LayoutParams source)
            {
            }

            public void SetMargins(int left, int top, int right, int bottom)
            {
            }
        }
    }
}

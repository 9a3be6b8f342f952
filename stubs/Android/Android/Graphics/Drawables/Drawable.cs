// Stand-in for Mono.Android's Android.Graphics.Drawables.Drawable: what a view's background is.
namespace Android.Graphics.Drawables
{
    public abstract class Drawable
    {
    }
}

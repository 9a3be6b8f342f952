// Stand-in for Plugin.CrossPlatformTintedImage's TintedImage: an image that a device renderer
// paints in one colour. Here it is a plain Forms Image that holds the colour.
using Xamarin.Forms;

namespace Plugin.CrossPlatformTintedImage.Abstractions
{
    public class TintedImage : Image
    {
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(TintedImage), Color.Transparent);

        /// <summary>The colour the image's pixels take; Transparent leaves the image as it is.</summary>
        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}

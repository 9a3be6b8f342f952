/*
 * Image with a bindable two-way TintColor, black by default; this class only stores the color and
 * applies no tint itself.
 */
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
    public class TintedImage : Image
    {
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create("TintColor", typeof(Color), typeof(TintedImage), Color.Black, BindingMode.TwoWay);

        public Color TintColor {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}

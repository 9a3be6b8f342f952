/*
 * A slider that carries a bindable colour for its bar, white by default and bound two-way, which
 * is read and written through the SliderBarTintColor wrapper property.
 */
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
    public class ColoredSlider : Slider
    {
        public static readonly BindableProperty SliderBarTintColorProperty = BindableProperty.Create(
            nameof(SliderBarTintColor),
            typeof(Color),
            typeof(ColoredTableView),
            Color.White,
            BindingMode.TwoWay, null, null);

        public ColoredSlider()
        {
        }

        /// <summary>
        /// Assigning through the property setter stores the colour in the bindable-property system,
        /// so bindings and styles observe it.
        /// </summary>
        public ColoredSlider(Color sliderBarTintColor) => SliderBarTintColor = sliderBarTintColor;

        public Color SliderBarTintColor
        {
            get => (Color)GetValue(SliderBarTintColorProperty);
            set => SetValue(SliderBarTintColorProperty, value);
        }
    }
}

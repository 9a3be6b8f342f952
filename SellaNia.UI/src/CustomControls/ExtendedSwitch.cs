/*
 * A Switch subclass that adds two bindable colors, SwitchOnColor and SwitchOffColor, and both
 * default to white. This class only stores the two values and does not apply them to the switch.
 */
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
	public class ExtendedSwitch : Switch
	{
		public ExtendedSwitch() {}

		public static readonly BindableProperty SwitchOnColorProperty = BindableProperty.Create(
			nameof(SwitchOnColor),
			typeof(Color),
			typeof(ColoredTableView),
			Color.White);
		
		public Color SwitchOnColor
		{
			get => (Color)GetValue(SwitchOnColorProperty);
			set => SetValue(SwitchOnColorProperty, value);
		}

		public static readonly BindableProperty SwitchOffColorProperty = BindableProperty.Create(
			nameof(SwitchOffColor),
			typeof(Color),
			typeof(ColoredTableView),
			Color.White);
		
		public Color SwitchOffColor
		{
			get => (Color)GetValue(SwitchOffColorProperty);
			set => SetValue(SwitchOffColorProperty, value);
		}
	}
}

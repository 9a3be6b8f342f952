/*
 * A Frame subclass with one bindable bool, ShowShadow, which defaults to false; this class only
 * stores the value.
 */
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
	public class ShadowFrame : Frame
	{
		public static readonly BindableProperty ShowShadowProperty = BindableProperty.Create(
			nameof(ShowShadow),
			typeof(bool),
			typeof(ShadowFrame),
			false);

		public bool ShowShadow
		{
			get => (bool)GetValue(ShowShadowProperty);
			set => SetValue(ShowShadowProperty, value);
		}

		public ShadowFrame()
		{
		}
	}
}

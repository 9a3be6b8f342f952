/*
 * An Entry subclass that adds one bindable bool, IsErrorColorVisible, which defaults to false;
 * this class only stores the value and draws nothing itself.
 */
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
	public class CustomEntry : Entry
	{
		public CustomEntry()
		{
		}

		public static readonly BindableProperty IsErrorColorVisibleProperty = BindableProperty.Create(
		  nameof(IsErrorColorVisible),
		  typeof(bool),
		  typeof(CustomEntry),
		  false);

		public bool IsErrorColorVisible
		{
			get => (bool)GetValue(IsErrorColorVisibleProperty);
			set => SetValue(IsErrorColorVisibleProperty, value);
		}
	}
}

/*
 * A base page that shares its name with the Xamarin.Forms page it wraps, so pages in this
 * namespace pick it up. It forwards appearing and disappearing to any binding context that
 * implements IViewModel. It also carries a one-way bindable back-button override flag and a custom
 * back action.
 */
using System;
using SellaNia.ViewModels.Infrastructure;
using Xamarin.Forms;

namespace SellaNia.UI.Pages
{
	public class ContentPage : Xamarin.Forms.ContentPage
	{
		/// <summary>
		/// Defaults to false, so the override is off unless a page or binding sets it.
		/// </summary>
		public static readonly BindableProperty EnableBackButtonOverrideProperty = BindableProperty.Create(
	        nameof(EnableBackButtonOverride),
	        typeof(bool),
	        typeof(ContentPage),
	        false,
	        defaultBindingMode: BindingMode.OneWay);

		public Action CustomBackButtonAction { get; set; }

		public bool EnableBackButtonOverride
		{
			get { return (bool)GetValue(EnableBackButtonOverrideProperty); }
			set { SetValue(EnableBackButtonOverrideProperty, value); }
		}

		protected override void OnAppearing()
		{
			// The base runs first, then the view model is activated; a binding context that is not
			// an IViewModel is skipped.
			base.OnAppearing();
			(BindingContext as IViewModel)?.OnActivated();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			(BindingContext as IViewModel)?.OnDeactivated();
		}
	}
}

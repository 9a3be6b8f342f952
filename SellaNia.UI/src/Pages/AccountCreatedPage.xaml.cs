/*
 * Hides the navigation bar each time this page appears and keeps its binding context as a typed
 * view model.
 */
using SellaNia.ViewModels;

using Xamarin.Forms;

namespace SellaNia.UI.Pages
{
	public partial class AccountCreatedPage : ContentPage
	{
		private AccountCreatedViewModel viewModel = null;

		public AccountCreatedPage()
		{
			this.InitializeComponent();
		}

		protected override void OnAppearing()
		{
			NavigationPage.SetHasNavigationBar(this, false);
			base.OnAppearing();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// The "as" cast leaves the field null when the context is not an
			// AccountCreatedViewModel.
			this.viewModel = this.BindingContext as AccountCreatedViewModel;
		}
	}
}

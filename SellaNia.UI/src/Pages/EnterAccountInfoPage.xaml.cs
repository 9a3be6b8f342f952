/*
 * Code-behind for an account details form: it hides the navigation bar, and on each binding
 * context change it caches the view model and binds theme colours. The picker handlers copy the
 * chosen item's text into the view model's province/state or country. Entry focus shows ScrollBox
 * and unfocus hides it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using SellaNia.ViewModels;
using SellaNia.Models;
using SellaNia.UI.Behaviors;
using SellaNia.Utils.Constants;
using Xamarin.Forms.Xaml;
namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EnterAccountInfoPage : ContentPage
	{
		private EnterAccountInfoViewModel _viewModel;

		private HexToColorConverter HexToColorConverter
		{
			// Each access builds a fresh converter, so every binding in ApplyTheme gets its own
			// instance.
			get { return new HexToColorConverter(); }
		}

		ImageConverter ImageConverter = new ImageConverter();


		public EnterAccountInfoPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// Refreshed on every context change so the picker handlers write to the current view
			// model.
			_viewModel = BindingContext as EnterAccountInfoViewModel;
			ApplyTheme();
		}

		protected void OnProvinceStateChosen(object sender, EventArgs e)
		{
			var selectedProvinceState = GetSelectedValue((Picker)sender);

			// An empty value means nothing is selected; equal values are skipped so the property
			// is only assigned on a real change.
			if (selectedProvinceState.IsEmpty() || selectedProvinceState.Equals(_viewModel.ProvinceState))
			{
				return;
			}

			_viewModel.ProvinceState = selectedProvinceState;
		}

		protected void OnCountryChosen(object sender, EventArgs e)
		{
			var selectedCountry = GetSelectedValue((Picker)sender);

			if (selectedCountry.IsEmpty() || selectedCountry.Equals(_viewModel.Country))
			{
				return;
			}

			_viewModel.Country = selectedCountry;
		}

		protected void Handle_Entry_Focused(object sender, FocusEventArgs e)
		{
			ScrollBox.IsVisible = true;
		}

		protected void Handle_Entry_Unfocused(object sender, FocusEventArgs e)
		{
			ScrollBox.IsVisible = false;
		}

		private void ApplyTheme()
		{
			// Paths resolve against the BindingContext's Theme, and the converter turns its hex
			// strings into colours.
			slEnterAccountInfoPage.SetBinding(BackgroundColorProperty, new Binding { Path = "Theme.EnterAccountInfoPageBackground", Converter = HexToColorConverter });
			lblStartProvidingInfo.SetBinding(Label.TextColorProperty, new Binding { Path = "Theme.StartProvidingInfoText", Converter = HexToColorConverter });
			lblInsertMandatoryInfo.SetBinding(Label.TextColorProperty, new Binding { Path = "Theme.InsertMandatoryInfoText", Converter = HexToColorConverter });

			btnCancelCap.SetBinding(Button.TextColorProperty, new Binding { Path = "Theme.CancelCapText", Converter = HexToColorConverter });
			btnContinueCap.SetBinding(Button.TextColorProperty, new Binding { Path = "Theme.ContinueCapText", Converter = HexToColorConverter });
		}

		private string GetSelectedValue(Picker picker)
		{
			object selectedItem = picker.SelectedItem;
			// A cleared picker has no selected item; returning empty lets callers ignore it.
			if (selectedItem == null)
			{
				return string.Empty;
			}
			return selectedItem.ToString();
		}
	}
}

/*
 * Code-behind for a form that adds a point of interest. The view model comes from the binding
 * context, and the custom back action is routed to its discard dialog. An entry's placeholder is
 * cleared while the entry has focus and restored on unfocus from a localized string chosen by the
 * entry's ClassId. State and country picker choices are passed on to the view model.
 */
#region

using System;
using SellaNia.Localization;
using SellaNia.Models;
using SellaNia.UI.Behaviors;
using SellaNia.Utils.Constants;
using SellaNia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace SellaNia.UI.Pages
{
    public partial class AddNewPoiPage : ContentPage
    {
        private AddNewPoiViewModel _viewModel;

        public AddNewPoiPage()
        {
            InitializeComponent();
        }


        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            var entry = (Entry) sender;
            // The lookup runs when the placeholder is set, so it uses the view model's current
            // strings.
            Device.BeginInvokeOnMainThread(() => { entry.Placeholder = GetPlaceholderByTypeId(entry.ClassId); });
        }

        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            var entry = (Entry) sender;
            Device.BeginInvokeOnMainThread(() => { entry.Placeholder = string.Empty; });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The as-cast yields null for any other context type, and the picker handlers then
            // return without acting.
            _viewModel = BindingContext as AddNewPoiViewModel;

            if (EnableBackButtonOverride)
            {
                // The lambda reads _viewModel when it is invoked, not when it is assigned.
                CustomBackButtonAction = () => { _viewModel.ShowDiscardPoiDialog(); };
            }

            NavigationPage.SetHasBackButton(this, false);
        }

        void OnStateChosen(object sender, EventArgs e)
        {
            if (_viewModel == null)
                return;

            var picker = (Picker) sender;
            // The index is passed along with the state text, so the view model gets both.
            if (picker?.SelectedItem != null)
                _viewModel.SetSelectedState((string) picker.SelectedItem, picker.SelectedIndex);
        }

        void OnCountryChosen(object sender, EventArgs e)
        {
            if (_viewModel == null)
                return;

            var picker = (Picker) sender;
            if (picker?.SelectedItem != null)
                _viewModel.SetSelectedCountry((string) picker.SelectedItem);
        }

        private string GetPlaceholderByTypeId(string type)
        {
            // ClassId must be numeric text within Int16 range. Convert.ToInt16 throws on other
            // text and gives 0 for null.
            var typeParsed = (EntriesType) Convert.ToInt16(type);
            var strings = _viewModel.Strings;
            switch (typeParsed)
            {
                case EntriesType.PoiTitle:
                    return strings.PoiTitleDescription;
                case EntriesType.StreetNumber:
                    return strings.StreetNumberName;
                case EntriesType.Unit:
                    return strings.Unit;
                case EntriesType.City:
                    return strings.City;
                case EntriesType.Province:
                    return strings.ProvinceState;
                case EntriesType.PostalCode:
                    return strings.PostalZipCode;
                default:
                    // Types not listed fall back to fixed text that is not localized.
                    return "Error";
            }
        }
    }
}

/*
 * Settings screen code-behind that ties its view model's gesture handling to the page's appearance
 * lifecycle and colours its controls from the view model's theme. A binding-context change caches
 * the context as a SettingsViewModel and binds colours to Theme properties through a hex-to-colour
 * converter. OnAppearing and OnDisappearing then use that cached view model, so the context must
 * be set before the page appears.
 */
using SellaNia.Models;
using SellaNia.UI.Themes.ThemeConstants;
using SellaNia.ViewModels;
using Xamarin.Forms;

namespace SellaNia.UI.Pages
{
    public partial class SettingsPage : ContentPage
    {
        private SettingsViewModel _viewModel;
        /// <summary>
        /// Expression-bodied, so each access builds a new converter and every binding below gets
        /// its own instance.
        /// </summary>
        private HexToColorConverter HexToColorConverter => new HexToColorConverter();

        public SettingsPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The as-cast yields null for any other context type, and the lifecycle handlers read
            // this field without checking.
            _viewModel = BindingContext as SettingsViewModel;

            ApplyThemeBindings();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SetPrivacyPolicyVisibility();

            _viewModel.EnableGestures();

            _viewModel.isAlreadyPresented = false;
        }

        protected override void OnDisappearing()
        {
            // Gestures are disabled before the base call, the reverse of OnAppearing, which
            // enables them after it.
            _viewModel.DisableGestures();

            base.OnDisappearing();
        }

        private void SetPrivacyPolicyVisibility()
        {
            // The flag is true only when the current theme is a BelreZoConstTheme, and it is
            // recomputed on every appearance.
            _viewModel.IsPrivacyPolicyOn = _viewModel.GetCurrentTheme() is BelreZoConstTheme;
        }

        private void ApplyThemeBindings()
        {
            // Paths starting with Theme resolve against the binding context, so these colours
            // follow the view model's Theme property.
            slMainContainer.SetBinding(BackgroundColorProperty, new Binding("Theme.SettingsBackground", converter: HexToColorConverter));

            lbGeneralSection.SetBinding(Label.TextColorProperty, new Binding("Theme.SettingsColoredTableViewHeaderColor", converter: HexToColorConverter));
            lbMyFleetSection.SetBinding(Label.TextColorProperty, new Binding("Theme.SettingsColoredTableViewHeaderColor", converter: HexToColorConverter));

            lbUseMetric.SetBinding(Label.TextColorProperty, new Binding("Theme.SettingsLabelsTextColor", converter: HexToColorConverter));
            lbChangePassword.SetBinding(Label.TextColorProperty, new Binding("Theme.SettingsLabelsTextColor", converter: HexToColorConverter));
            lbAbout.SetBinding(Label.TextColorProperty, new Binding("Theme.SettingsLabelsTextColor", converter: HexToColorConverter));
            lbPrivacyPolicy.SetBinding(Label.TextColorProperty, new Binding("Theme.SettingsLabelsTextColor", converter: HexToColorConverter));
            lbSignOut.SetBinding(Label.TextColorProperty, new Binding("Theme.SettingsLabelsTextColor", converter: HexToColorConverter));
            lbDevices.SetBinding(Label.TextColorProperty, new Binding("Theme.SettingsLabelsTextColor", converter: HexToColorConverter));
        }
    }
}

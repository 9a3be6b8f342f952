/*
 * Code-behind for a menu page whose colours, icons and logos are bound to the view model's Theme
 * once the binding context is set. Selecting a list entry passes the chosen SellaNiaMenuItem to
 * the view model. Each time the page appears, the view model reloads its menu list.
 */
using System;
using Xamarin.Forms;
using SellaNia.Services.Navigation;
using SellaNia.UI.CustomControls;
using SellaNia.ViewModels;
using SellaNia.Models;
using System.Linq;
using Xamarin.Forms.Internals;
using ReactiveUI;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace SellaNia.UI.Pages {
    #region MenuPage

    public partial class MenuPage : ContentPage {
        void MenuItemSelected(System.Object s, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            // The `as` cast yields null for any item that is not a SellaNiaMenuItem, such as a
            // cleared selection.
            viewModel.OnMenuItemSelected(e.SelectedItem as SellaNiaMenuItem);
        }

        MenuViewModel viewModel;

        /// <summary>
        /// Expression-bodied, so each access builds a new converter, unlike ImageConverter below,
        /// which is one shared instance.
        /// </summary>
        HexToColorConverter HexToColorConverter => new HexToColorConverter();
        
        ImageConverter ImageConverter = new ImageConverter();

        public MenuPage() {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            viewModel = BindingContext as MenuViewModel;
            
            // Binding paths resolve against the new BindingContext, so it must expose a Theme
            // object.
            this.SetBinding(IconProperty, new Binding {Path = "Theme.HamburgerIconFileName", Converter = ImageConverter});
            slMenuBackground.SetBinding(VisualElement.BackgroundColorProperty, new Binding {Path = "Theme.SlidingMenuBackground", Converter = HexToColorConverter});
            slHeaderBackground.SetBinding(VisualElement.BackgroundColorProperty, new Binding {Path = "Theme.SlidingMenuHeaderBackground", Converter = HexToColorConverter});
            
            iconLogo.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding {Path = "Theme.MenuSliderIconFileName", Converter = ImageConverter});
            iconLogo.SetBinding(Plugin.CrossPlatformTintedImage.Abstractions.TintedImage.TintColorProperty, new Binding {Path = "Theme.LogoIconTint", Converter = HexToColorConverter});
            
            // Both logos share one source and tint; ShowNormalLogo and ShowTaltarioLogo in the XAML
            // decide which one is visible.
            iconTaltarioLogo.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding {Path = "Theme.MenuSliderIconFileName", Converter = ImageConverter});
            iconTaltarioLogo.SetBinding(Plugin.CrossPlatformTintedImage.Abstractions.TintedImage.TintColorProperty, new Binding {Path = "Theme.LogoIconTint", Converter = HexToColorConverter});
            
            lblUserEmail.SetBinding(Label.TextColorProperty, new Binding {Path = "Theme.SlidingMenuUserEmailText", Converter = HexToColorConverter});
            
            if (this.lvMenuItems.SelectedItem == null)
            {
                // First() throws on an empty list, so MenuItemList needs at least one item by now.
                // The lambda below is subscribed afterwards, so it does not see this initial
                // selection.
                this.lvMenuItems.SelectedItem = this.viewModel.MenuItemList.First();
            }

            this.lvMenuItems.ItemSelected += (s, e) =>
            {
                viewModel.OnMenuItemSelected(e.SelectedItem as SellaNiaMenuItem);
            };
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the list is reloaded each time, not only the first
            // time.
            viewModel.LoadMenuItemList();
        }
    }

    #endregion
}

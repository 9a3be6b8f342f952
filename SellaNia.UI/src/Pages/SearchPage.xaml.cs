/*
 * Code-behind for a Xamarin.Forms search page that takes its SearchViewModel from BindingContext
 * and delegates selection, paging and back navigation to it. When the context is set, it styles
 * the page from the view model's theme and wires three tab buttons that recolor themselves and set
 * SelectedTab. Tapping a result suspends paging and hands the item to the view model. When the
 * last row of a list longer than ten items appears, a background task asks for more results.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SellaNia.ViewModels;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchPage : ContentPage
	{
        /// <summary>
        /// Null until OnBindingContextChanged runs; every handler below dereferences it.
        /// </summary>
        SearchViewModel viewModel;

        /// <summary>
        /// Blocks paging while a selection is being handled; only a false result from
        /// OnItemSelected clears it again.
        /// </summary>
        bool _isScrollDisabled = false;

        public SearchPage()
		{
			InitializeComponent();
		}

        public void ListViewTapped(Object sender, EventArgs e)
        {
            searchBar.Unfocus();
        }

        async void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var listView = sender as ListView;

            if (listView?.SelectedItem == null)
                return;

            // Set before the await so that rows appearing during navigation do not trigger further
            // loads.
            _isScrollDisabled = true;

            AssetPoiItemViewModel searchItemViewModel = null;

            try
            {
                searchItemViewModel = listView.SelectedItem as AssetPoiItemViewModel;
            }
            catch {}

            if (searchItemViewModel == null)
                return;

            NavigationPage.SetHasNavigationBar(this, true);
            
            var selected = await viewModel.OnItemSelected(searchItemViewModel);

            // On false the page goes back to its hidden-bar state and paging resumes; on true both
            // stay as set above.
            if (!selected)
            {
                NavigationPage.SetHasNavigationBar(this, false);
                _isScrollDisabled = false;
            }
        }

        void Handle_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (_isScrollDisabled)
                return;

            var items = SearchResultListView.ItemsSource as System.Collections.IList;

            // Example: with 25 items, the appearance of items[24] calls OnItemAppearing(25); lists
            // of ten or fewer never request more.
            if (items != null && items.Count > 10)
            {
                try
                {
                    if (e.Item == items[items.Count - 1])
                    {
                        // Runs off the UI thread, and items.Count is read when the task executes.
                        Task.Run(() => viewModel.OnItemAppearing(items.Count));
                    }
                }
                catch {}
            }
        }

        void BackButtonImage_Tapped(object sender, EventArgs e)
        {
            NavigationPage.SetHasNavigationBar(this, true);
            viewModel.OnBack();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            viewModel = (this.BindingContext as SearchViewModel);

            // Only iOS gets the themed background, the 35-unit top padding and the themed search
            // text colors.
            if (Device.RuntimePlatform == "iOS")
            {
                this.BackgroundColor = Color.FromHex(viewModel.Theme.SearchNavigationPageBackgroundColor);

                this.Padding = new Thickness(0, 35, 0, 0);
                this.searchBar.TextColor = this.searchBar.PlaceholderColor = Color.FromHex(viewModel.Theme.SearchEntryPlaceolderTextColor);
            }

            // Subscribes the tab click handlers, so each later binding-context change adds another
            // set.
            SetupTabs();
        }

        protected override void OnAppearing()
        {
            // Setting true and then false before base.OnAppearing hides the navigation bar each
            // time the page appears.
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasNavigationBar(this, false);
            base.OnAppearing();
        }

        void SetupTabs()
        {
            // Initial state has Assets highlighted and the other two buttons in the disabled text
            // color.
            AssetsButtonBorder.Color = Color.FromHex(viewModel.Theme.SearchSelectedButtonBorderColor);
            AssetsButton.TextColor = Color.FromHex(viewModel.Theme.SearchButtonsTextColor);
            LocationsButton.TextColor = PoisButton.TextColor = Color.FromHex(viewModel.Theme.SearchButtonsDisabledTextColor);

            viewModel.SelectedTab = SearchTabEnum.Assets;

            // Each tab handler colors its own border and text as selected, clears the other two
            // borders, and sets the matching SelectedTab.
            AssetsButton.Clicked += delegate {

                AssetsButtonBorder.Color = Color.FromHex(viewModel.Theme.SearchSelectedButtonBorderColor);
                PoisButtonBorder.Color = LocationsButtonBorder.Color = Color.Transparent;

                AssetsButton.TextColor = Color.FromHex(viewModel.Theme.SearchButtonsTextColor);
                LocationsButton.TextColor = PoisButton.TextColor = Color.FromHex(viewModel.Theme.SearchButtonsDisabledTextColor);
                viewModel.SelectedTab = SearchTabEnum.Assets;
            };

            PoisButton.Clicked += delegate {
                PoisButtonBorder.Color = Color.FromHex(viewModel.Theme.SearchSelectedButtonBorderColor);
                AssetsButtonBorder.Color = LocationsButtonBorder.Color = Color.Transparent;

                PoisButton.TextColor = Color.FromHex(viewModel.Theme.SearchButtonsTextColor);
                LocationsButton.TextColor = AssetsButton.TextColor = Color.FromHex(viewModel.Theme.SearchButtonsDisabledTextColor);
                viewModel.SelectedTab = SearchTabEnum.Pois;
            };

            LocationsButton.Clicked += delegate {
                LocationsButtonBorder.Color = Color.FromHex(viewModel.Theme.SearchSelectedButtonBorderColor);
                AssetsButtonBorder.Color = PoisButtonBorder.Color = Color.Transparent;

                LocationsButton.TextColor = Color.FromHex(viewModel.Theme.SearchButtonsTextColor);
                PoisButton.TextColor = AssetsButton.TextColor = Color.FromHex(viewModel.Theme.SearchButtonsDisabledTextColor);
                viewModel.SelectedTab = SearchTabEnum.Locations;
            };
        }
	}
}

/*
 * Code-behind for a resource list page: it passes list selections to its view model and, once the
 * binding context is set, adds an add-resource toolbar button if the current user may manage
 * resources. Focusing the search bar clears the selection and hides the bottom stack; unfocusing
 * shows it again.
 */
using SellaNia.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SellaNia.ViewModels.Infrastructure;
using SellaNia.UI.CustomControls;

namespace SellaNia.UI.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ResourcesListPage : ContentPage
	{
		ResourcesListViewModel ViewModel;

		/// <summary>
		/// Falls back to Guid.Empty when the view model or its user settings are null.
		/// </summary>
		private Guid _currentUserId => ViewModel?.UserSettings?.AppModel.ApplicationUserId ?? Guid.Empty;

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			ViewModel = this.BindingContext as ResourcesListViewModel;

			if (ViewModel.UserDetailRepository.GetUserDetail(_currentUserId).ManageResources)
			{
				var addResourceToolbar = new ToolbarItem();
				// These bindings go by property name, and the toolbar item takes the page's
				// binding context, so they resolve against the view model.
				addResourceToolbar.SetBinding(MenuItem.IconProperty, nameof(ViewModel.AddNewResourceIcon));
				addResourceToolbar.SetBinding(MenuItem.CommandProperty, nameof(ViewModel.ShowAddNewResourceDialog));
				addResourceToolbar.AutomationId = "AddNewResourceButton";
				this.ToolbarItems.Add(addResourceToolbar);
			}
		}

		public ResourcesListPage()
		{
			InitializeComponent();
			searchBar.Focused += SearchBar_Focused;
			searchBar.Unfocused += SearchBar_Unfocused;
		}

		private void SearchBar_Focused(object sender, FocusEventArgs e)
		{
			if (e.IsFocused)
				ResourcesListView.SelectedItem = null;
			bottomStack.IsVisible = false;
		}

		private void SearchBar_Unfocused(object sender, FocusEventArgs e)
		{
			bottomStack.IsVisible = true;
		}

		public void ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (((ListView)sender).SelectedItem == null)
			{
				ViewModel.OnItemSelected(null);
			}
			ViewModel.OnItemSelected((ResourceItemViewModel)((ListView)sender).SelectedItem);
		}

		public void ListViewTapped(object sender, EventArgs e)
		{
			// This raises the Unfocused handler, which shows the bottom stack again.
			searchBar.Unfocus();
		}
	}
}

/*
 * Code-behind for a Xamarin.Forms page that lists breadcrumb items. When the binding context
 * changes, it stores the bound view model. Its event handlers then forward the dropdown tap and
 * item selection to that view model. When the last item of a long enough list appears, it asks the
 * view model to load more.
 */
using System;
using System.Threading.Tasks;
using SellaNia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BreadcrumbTrailConstants = SellaNia.Utils.BreadcrumbTrailUtils.BreadcrumbTrailConstants;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BreadcrumbTrailListPage : ContentPage
    {
        BreadcrumbTrailListViewModel viewModel;

        public BreadcrumbTrailListPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The handlers below call through this field, so they expect the binding context to be
            // this view-model type.
            viewModel = BindingContext as BreadcrumbTrailListViewModel;
        }

        void DropDown_Tapped(object sender, EventArgs e)
        {
            viewModel.QuickHoursSelect();
        }

        void BreadcrumbItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var currentItem = ((ListView)sender).SelectedItem as BreadcrumbItemViewModel;
            // Clearing the selection below raises this event again with no item selected, and this
            // check ends that second call.
            if (currentItem == null)
            {
                return;
            }
            viewModel.OnSnapshotSelected(currentItem);
            ((ListView)sender).SelectedItem = null;
        }

        void Handle_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = BreadcrumbTrailListView.ItemsSource as System.Collections.IList;
            // More items are requested only when the list holds more than PageElementsCount minus
            // ElementsCountBeforeLoading items and the appearing item is the last one.
            if (items != null && items.Count > BreadcrumbTrailConstants.PageElementsCount - BreadcrumbTrailConstants.ElementsCountBeforeLoading && e.Item == items[items.Count - 1])
            {
                // Runs on the thread pool and is not awaited, so scrolling does not wait for
                // loading.
                Task.Run(() => viewModel.OnItemAppearingAsync(items.Count));
            }
        }
    }
}

/*
 * Code-behind for the trips list page. Each binding context change captures the TripsListViewModel
 * and binds the list's visibility to it. Picker focus loss reloads trips, and row selection goes
 * to the view model. Tapping a row's drop-down image expands or collapses that row's detail grid
 * by giving the cell a fresh copy of its view model and a new height. Violation icon taps show a
 * two-second toast.
 */
using System;
using Autofac;
using SellaNia.Models;
using SellaNia.Settings;
using SellaNia.UI.Controllers;
using SellaNia.UI.CustomControls;
using SellaNia.Utils;
using SellaNia.ViewModels;
using ZentaTro.SellaNia.API.Contracts.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripsListPage
    {
        /// <summary>
        /// Reassigned on every binding context change and null when the context is not a
        /// TripsListViewModel; only Handle_Picker_Unfocused and OnParentSet check for null.
        /// </summary>
        TripsListViewModel viewModel;

        /// <summary>
        /// A single instance, reused by the binding in SetBindingForElements.
        /// </summary>
        InverseBoolConverter _inverseBoolConverter = new InverseBoolConverter();

        public TripsListPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            viewModel = BindingContext as TripsListViewModel;
            // Runs again on each context change; SetBinding on the same property replaces the
            // earlier binding rather than adding another.
            SetBindingForElements();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Popped off its stack, the list stops listening to the rows of the lists opened after it.
            if (Parent == null)
                viewModel?.Dispose();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Spacing scales with the page width at each appearance; a page 360 units wide gives
            // 20 units between violation icons.
            ViolationsStackLayout.Spacing = Bounds.Width / 18;
        }

        async void Handle_Picker_Unfocused(object sender, FocusEventArgs e)
        {
            if (viewModel != null)
            {
                await viewModel.LoadTrips();
            }
        }

        void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Rows of type IncorrectEvent can't be opened; the cast expects every list item to be
            // a TripItemViewModel.
            if (e.SelectedItem == null || ((TripItemViewModel)e.SelectedItem).TripType == TripTypeEnum.IncorrectEvent)
            {
                return;
            }

            viewModel.OnTripSelected((TripItemViewModel)e.SelectedItem);
        }

        void DropDown_Tapped(object sender, EventArgs e)
        {
            viewModel.QuickDateSelect();
        }

        void Trip_DropDown_Image_Tapped(object sender, EventArgs e)
        {
            // The tapped AbsoluteLayout sits four parents below its ViewCell in the row template,
            // so changing that nesting makes this walk reach another element or null.
            var viewCell = ((sender as AbsoluteLayout).Parent.Parent.Parent.Parent as ViewCell);
            ToggleGrid(viewCell);
        }

        void ToggleGrid(ViewCell viewCell)
        {
            var tripItem = viewCell.BindingContext as TripItemViewModel;

            if (tripItem.TripType == TripTypeEnum.IncorrectEvent)
            {
                return;
            }

            // Expanding shows the bottom separator with the grid, and collapsing hides both.
            tripItem.IsGridVisible = !tripItem.IsGridVisible;
            tripItem.IsGridBottomSeparatorVisible = tripItem.IsGridVisible;

            // Replacing the cell's context with a new object makes every binding in the row
            // re-evaluate. Only the properties copied below carry over, and any other state on
            // tripItem is left at the new object's defaults.
            var newViewModel = new TripItemViewModel(viewModel, viewModel.AppDialogServices);
            newViewModel.Id = tripItem.Id;
            newViewModel.AssetId = tripItem.AssetId;
            newViewModel.TripStartText = tripItem.TripStartText;
            newViewModel.TripEndText = tripItem.TripEndText;
            newViewModel.TripStartTimeText = tripItem.TripStartTimeText;
            newViewModel.TripEndTimeText = tripItem.TripEndTimeText;
            newViewModel.TripStartTime = tripItem.TripStartTime;
            newViewModel.TripEndTime = tripItem.TripEndTime;
            newViewModel.TripType = tripItem.TripType;
            newViewModel.TripTypeText = tripItem.TripTypeText;
            newViewModel.DurationValueText = tripItem.DurationValueText;
            newViewModel.DistanceValueText = tripItem.DistanceValueText;
            newViewModel.FuelValueText = tripItem.FuelValueText;
            newViewModel.IdlingValueText = tripItem.IdlingValueText;
            newViewModel.IsGridVisible = tripItem.IsGridVisible;
            newViewModel.IsGridBottomSeparatorVisible = tripItem.IsGridVisible;
            newViewModel.ToggleTripDetailsDropDownImage(tripItem.IsGridVisible);

            viewCell.BindingContext = newViewModel;

            // The height follows the state just toggled. After expanding, IsGridVisible is true
            // and the cell takes the expanded height.
            if (tripItem.IsGridVisible)
            {
                viewCell.Height = ExpandCell.TripListExpandedCellHeight;
            }
            else
            {
                viewCell.Height = ExpandCell.TripListCollapsedCellHeight;
            }
        }

        void Crash_Tapped(object sender, EventArgs e)
        {
            // The six violation handlers differ only in the message string shown.
            viewModel.Services.Dialogs.Toast(viewModel.Strings.CrashDetected, TimeSpan.FromSeconds(2));
        }

        void Braking_Tapped(object sender, EventArgs e)
        {
            viewModel.Services.Dialogs.Toast(viewModel.Strings.HarshBreaking, TimeSpan.FromSeconds(2));
        }

        void Cornering_Tapped(object sender, EventArgs e)
        {
            viewModel.Services.Dialogs.Toast(viewModel.Strings.Cornering, TimeSpan.FromSeconds(2));
        }

        void Racing_Tapped(object sender, EventArgs e)
        {
            viewModel.Services.Dialogs.Toast(viewModel.Strings.Racing, TimeSpan.FromSeconds(2));
        }

        void Acceleration_Tapped(object sender, EventArgs e)
        {
            viewModel.Services.Dialogs.Toast(viewModel.Strings.RapidAcceleration, TimeSpan.FromSeconds(2));
        }

        void Speeding_Tapped(object sender, EventArgs e)
        {
            viewModel.Services.Dialogs.Toast(viewModel.Strings.Speeding, TimeSpan.FromSeconds(2));
        }

        void SetBindingForElements()
        {
            // The trip list is visible exactly when IsNoTripsMessageVisible is false.
            lvTripReplay.SetBinding(IsVisibleProperty, new Binding ("IsNoTripsMessageVisible", converter: _inverseBoolConverter));
        }
    }
}

/*
 * Code-behind for a trip summary page that takes its view model from the binding context, reloads
 * trip totals when the picker loses focus, starts a quick date selection from a dropdown tap,
 * expands or collapses trip cells, and shows a short toast for each tapped violation icon. Every
 * handler reads the viewModel field, which is set only when the binding context changes.
 */
using System;
using Xamarin.Forms;
using SellaNia.ViewModels;
using SellaNia.ViewModels.Infrastructure;
using ZentaTro.SellaNia.API.Contracts.Enums;
using System.Reactive;
using Xamarin.Forms.Xaml;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripListTotalInfoPage : ContentPage
    {
        TripListTotalInfoViewModel viewModel;

		public TripListTotalInfoPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The as cast leaves the field null for any other context type, which the picker
            // handler checks before loading.
            viewModel = BindingContext as TripListTotalInfoViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Spacing scales with page width, so a 360-wide page gives 20 between violation items.
            ViolationsStackLayout.Spacing = Bounds.Width / 18;
        }

        async void Handle_Picker_Unfocused(object sender, FocusEventArgs e)
        {
            if (viewModel != null)
                await viewModel.LoadTotalTripsData();
        }

        void DropDown_Tapped(object sender, System.EventArgs e)
        {
            viewModel.QuickDateSelect();
        }

        /// <summary>
        /// Expands a cell to 250 or collapses it to 125 by flipping the trip's grid flag; stop
        /// entries never toggle.
        /// </summary>
        void ToggleGrid(ViewCell viewCell)
        {
            var trip = viewCell.BindingContext as TripItemViewModel;

            if (trip.TripType == TripTypeEnum.Stop)
                return;

            trip.IsGridVisible = !trip.IsGridVisible;

            trip.IsGridBottomSeparatorVisible = trip.IsGridVisible;

			if (trip.IsGridVisible)
            {
                viewCell.Height = 250;
            }
            else
            {
                viewCell.Height = 125;
            }

            // The list only re-measures the cell after this call, so the new Height takes effect.
            viewCell.ForceUpdateSize();
        }

        /// <summary>
        /// Each violation tap shows its localized label as a toast for two seconds.
        /// </summary>
        void Crash_Tapped(object sender, System.EventArgs e) => viewModel.Services.Dialogs.Toast(viewModel.Strings.CrashDetected, TimeSpan.FromSeconds(2));

        void Braking_Tapped(object sender, System.EventArgs e) => viewModel.Services.Dialogs.Toast(viewModel.Strings.HarshBreaking, TimeSpan.FromSeconds(2));

        void Cornering_Tapped(object sender, System.EventArgs e) => viewModel.Services.Dialogs.Toast(viewModel.Strings.Cornering, TimeSpan.FromSeconds(2));

        void Racing_Tapped(object sender, System.EventArgs e) => viewModel.Services.Dialogs.Toast(viewModel.Strings.Racing, TimeSpan.FromSeconds(2));

        void Acceleration_Tapped(object sender, System.EventArgs e) => viewModel.Services.Dialogs.Toast(viewModel.Strings.RapidAcceleration, TimeSpan.FromSeconds(2));

        void Speeding_Tapped(object sender, System.EventArgs e) => viewModel.Services.Dialogs.Toast(viewModel.Strings.Speeding, TimeSpan.FromSeconds(2));
    }
}

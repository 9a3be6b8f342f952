/*
 * Holds one trip row of a trips list as bindable state: reactive properties carry the text and
 * flags the view binds to, and the image getters return theme icons. The constructor takes its
 * services and asset context from the owning list model, and the row starts with its detail grid
 * and separator hidden. ChangeTripTypeAsync sends a type change for this trip's time window, then
 * reloads the list's trips for its date range. It refreshes this row from the matching trip and
 * recomputes the list's event totals from the reloaded trips. A failed status and a thrown
 * exception both end in the same toast.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using SellaNia.Utils.Helpers;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.ViewModels.Infrastructure;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    public class TripItemViewModel : CoreViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Owning list model, which supplies the asset id and date range for requests and receives
        /// the recomputed event totals.
        /// </summary>
        TripsListViewModel ListModel;
        private AppDialogServices _appDialogServices;

        public TripItemViewModel(TripsListViewModel model, AppDialogServices appDialogServices) : base(model.Services)
        {
            ListModel = model;
            IsGridVisible = false;
            IsGridBottomSeparatorVisible = false;
            // TripType is read here before any caller can set it, so this uses the enum's default
            // value, and nothing in this class recomputes IsGridEnabled when TripType changes
            // later.
            IsGridEnabled = TripType != TripTypeEnum.Private;
            DistanceLabelValueText = GetDistanceValueText();
            TripDetailsDropDownImage = ImageSource.FromFile(Theme.DarkGrayDropDownImageFileName);
            _appDialogServices = appDialogServices;
        }

        /// <summary>
        /// Builds the distance label from the title and a km or mi unit, chosen by the user's
        /// metric setting at the moment of the call; only the constructor calls it.
        /// </summary>
        string GetDistanceValueText()
        {
            return UserSettings.IsMetric
                ? string.Format(Strings.DistanceTitle + " " + Strings.Km)
                : string.Format(Strings.DistanceTitle + " " + Strings.Mi);
        }

        public Guid Id { get; set; }
        public Guid AssetId { get; set; }

        [Reactive] public string TripStartText { get; set; }
        [Reactive] public string TripEndText { get; set; }
        [Reactive] public DateTime TripStartTime { get; set; }
        [Reactive] public DateTime TripEndTime { get; set; }
        [Reactive] public string TripStartTimeText { get; set; }
        [Reactive] public string TripEndTimeText { get; set; }
        [Reactive] public bool IsGridVisible { get; set; }
        [Reactive] public bool IsGridEnabled { get; set; }
        [Reactive] public bool IsGridBottomSeparatorVisible { get; set; }
        [Reactive] public TripTypeEnum TripType { get; set; }
        [Reactive] public string TripTypeText { get; set; }
        [Reactive] public string DurationValueText { get; set; }
        [Reactive] public string DistanceValueText { get; set; }
        [Reactive] public string FuelValueText { get; set; }
        [Reactive] public string IdlingValueText { get; set; }
        /// <summary>
        /// Only the constructor sets this, so the label keeps the unit chosen at construction.
        /// </summary>
        [Reactive] public string DistanceLabelValueText { get; private set; }
        [Reactive] public ImageSource TripDetailsDropDownImage { get; set; }
        [Reactive] public bool IsDropDownIconVisible { get; set; }
        [Reactive] public string DurationTitle { get; set; }
        [Reactive] public string DistanceTitle { get; set; }
        [Reactive] public string FuelTitle { get; set; }
        [Reactive] public string IdlingTitle { get; set; }
        [Reactive] public bool IsExpanded { get; set; }
        [Reactive] public bool CanChangeTripType { get; set; }

        /// <summary>
        /// Each read creates a new ImageSource from the theme file name rather than reusing a
        /// cached one.
        /// </summary>
        public ImageSource BusinessTripSource
        {
            get { return ImageSource.FromFile(Theme.BusinessTripFileName); }
        }

        public ImageSource PrivateTripSource
        {
            get { return ImageSource.FromFile(Theme.PrivateTripFileName); }
        }

        public ImageSource DistanceSource
        {
            get { return ImageSource.FromFile(Theme.DistanceFileName); }
        }

        public ImageSource DurationSource
        {
            get { return ImageSource.FromFile(Theme.DurationFileName); }
        }

        public ImageSource FuelSource
        {
            get { return ImageSource.FromFile(Theme.FuelFileName); }
        }

        public ImageSource IdlingSource
        {
            get { return ImageSource.FromFile(Theme.IdlingFileName); }
        }

        public ImageSource OvalImageSource
        {
            get { return ImageSource.FromFile(Theme.OvalImageFileName); }
        }

        public ImageSource OvalFilledImageSource
        {
            get { return ImageSource.FromFile(Theme.OvalFilledImageFileName); }
        }

        public ImageSource AccelerationImageSource
        {
            get { return ImageSource.FromFile(Theme.AccelerationSignFileName); }
        }

        /// <summary>
        /// Passing true shows the drop-up icon for an open grid, and false restores the drop-down
        /// icon.
        /// </summary>
        public void ToggleTripDetailsDropDownImage(bool isGridVisible)
        {
            if (isGridVisible)
                TripDetailsDropDownImage = ImageSource.FromFile(Theme.DarkGrayDropUpImageFileName);
            else
                TripDetailsDropDownImage = ImageSource.FromFile(Theme.DarkGrayDropDownImageFileName);
        }

        /// <summary>
        /// Asking for the current type returns at once, with no request sent and no loading dialog
        /// shown.
        /// </summary>
        async public Task ChangeTripTypeAsync(TripTypeEnum tripType)
        {
            if (TripType == tripType)
            {
                return;
            }

            // Disposing the helper's result at the end of the using block closes the loading
            // indicator on every exit path, including after a caught exception.
            using (UserDialogsHelper.ShowLoading(Services.Dialogs, Strings.Loading, _appDialogServices))
            {
                try
                {
                    // The server identifies the trip by the list's asset id and this row's start
                    // and end timestamps, not by the row's Id.
                    var response = await Services.TripReplayWebRepo.ChangeTripTypeAsync(
                        new AssetTripTypeChange()
                        {
                            AssetId = ListModel.assetId,
                            EndTimeStamp = TripEndTime,
                            StartTimeStamp = TripStartTime,
                            TripType = tripType
                        }); 
                    if (response.IsSuccessStatusCode)
                    {
                        int harshBreaking = 0, harshCorner = 0, crashes = 0, racing = 0, rapidExl = 0, speeding = 0;
                        // The whole date range is reloaded, because the list totals below are
                        // rebuilt from every trip in it.
                        var listOfTrips = await Services.TripReplayWebRepo.GetTrips(ListModel.assetId,
                                ListModel.TripsStartDate, ListModel.TripsEndDate);
                        // Matching needs exact equality of both local timestamps; if no trip
                        // matches, this row keeps its old text, but the totals are still
                        // recomputed.
                        var trip = listOfTrips.Where(x =>
                                x.StartPoint.LocalTimeStamp == TripStartTime
                                && x.EndPoint.LocalTimeStamp == TripEndTime)
                            .FirstOrDefault();
                        if (trip != null)
                        {
                            // The type comes from the reloaded trip, not from the requested value.
                            TripType = trip.TripType;
                            if (trip.TripType != TripTypeEnum.Private)
                            {
                                TripTypeText = Strings.BusinessTrip;
                                // Null parts concatenate as empty strings, so Street "Main", City
                                // null and ProvinceCode "ON" give "(Main  ON)".
                                TripStartText = "(" + trip.StartPoint?.Address?.Street + " " + trip.StartPoint?.Address?.City + " " + trip.StartPoint?.Address?.ProvinceCode + ")";
                                TripEndText = "(" + trip.EndPoint?.Address?.Street + " " + trip.EndPoint?.Address?.City + " " + trip.EndPoint?.Address?.ProvinceCode + ")";
                                DurationValueText = FormatterHelper.GetTotalHoursAndMinutes(trip.TotalDurationInSeconds);
                                DistanceValueText = BreadcrumbHelper.GetDistanceValueText(trip, UserSettings.IsMetric, Strings);
                                FuelValueText = BreadcrumbHelper.GetFuelValueText(trip, UserSettings.IsMetric, Strings);
                                IdlingValueText = BreadcrumbHelper.GetIdlingValueText(trip);
                            }
                            else
                            {
                                // A private trip clears both addresses and collapses the row with
                                // the down arrow, but leaves the duration, distance, fuel and
                                // idling text as they were.
                                TripTypeText = Strings.PrivateTrip;
                                TripStartText = string.Empty;
                                TripEndText = string.Empty;
                                ToggleTripDetailsDropDownImage(false);
                                IsExpanded = false;
                            }
                        }

                        // Sums over every reloaded trip; two trips with 1 and 2 speedings set
                        // NumberOfSpeedings to 3.
                        foreach (var item in listOfTrips)
                        {
                            harshBreaking += item.NumberOfHarshBreakings;
                            harshCorner += item.NumberOfHarshCornerings;
                            crashes += item.NumberOfCrashes;
                            racing += item.NumberOfRacings;
                            rapidExl += item.NumberOfRapidAccelerations;
                            speeding += item.NumberOfSpeedings;
                        }
                        ListModel.NumberOfHarshBreakings = harshBreaking;
                        ListModel.NumberOfHarshCornerings = harshCorner;
                        ListModel.NumberOfCrashes = crashes;
                        ListModel.NumberOfRacings = racing;
                        ListModel.NumberOfRapidAccelerations = rapidExl;
                        ListModel.NumberOfSpeedings = speeding;
                    }
                    else
                    {
                        // A non-success status leaves this row and the list totals unchanged.
                        Services.Dialogs.Toast(Services.Strings.UpdateOperationFailed, TimeSpan.FromSeconds(5));
                    }
                }
                catch (Exception)
                {
                    // Any exception, from either request or from applying the result, shows the
                    // same five-second toast instead of propagating.
                    Services.Dialogs.Toast(Services.Strings.UpdateOperationFailed, TimeSpan.FromSeconds(5));
                }
            }
        }
    }
}

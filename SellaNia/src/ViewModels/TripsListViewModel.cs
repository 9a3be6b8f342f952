/*
 * Loads an asset's trips for a chosen date range, groups them by local start day into
 * header-labelled lists, and exposes them with summed event counters for a grouped, expandable
 * trip list. The range comes from the default of the last three days, the quick-date action sheet,
 * or dates pushed through the shared state service; every path sets the start and end dates and
 * then calls LoadTrips. A watcher on the start date recomputes the date-picker bounds and pulls
 * the end date back when the range is invalid. Cell expansion events from the shared state service
 * toggle a trip in place and replace its group. Selecting a trip fetches its details and navigates
 * to the replay.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using SellaNia.Data.DataObjects;
using SellaNia.Localization;
using SellaNia.Models;
using SellaNia.Services;
using SellaNia.Utils;
using SellaNia.Utils.Helpers;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.ViewModels.Infrastructure;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    /// <summary>
    /// Holds the subscriptions to the shared state service only while the page is active:
    /// OnDeactivated disposes them and OnActivated subscribes again.
    /// </summary>
    public class TripsListViewModel : CoreViewModel, IDisposable
    {
        public readonly AppDialogServices AppDialogServices;

        public Guid assetId { get; set; }

        private bool _canChangeTripType = false;

        private IDisposable _sub;
        private IDisposable _subTotal;

        private ICoreServices _services { get; set; }

        private DateTime _lastTripsEndDate { get; set; }

        /// <summary>
        /// Falls back to Guid.Empty when no application model is loaded, so the user-detail lookup
        /// in the constructor still gets a key.
        /// </summary>
        private Guid _currentUserId => UserSettings?.AppModel?.ApplicationUserId ?? Guid.Empty;

        /// <summary>
        /// Replaced with a new collection on every load rather than cleared, so the bound list sees
        /// one assignment per load.
        /// </summary>
        [Reactive] public ObservableCollection<TripItemsListVm> MenuItems { get; set; }

        /// <summary>
        /// Cell template for each trip row; every binding path names a property read from the row's
        /// TripItemViewModel.
        /// </summary>
        [Reactive] public DataTemplate It { get; set; }

        [Reactive] public DateTime TripsStartDate { get; set; }
        [Reactive] public DateTime TripsEndDate { get; set; }

        #region ValueTitles

        /// <summary>
        /// Sums of each trip's event counts over the whole loaded range, reset to zero by each load
        /// before summing.
        /// </summary>
        [Reactive] public int NumberOfCrashes { get; set; }
        [Reactive] public int NumberOfHarshBreakings { get; set; }
        [Reactive] public int NumberOfHarshCornerings { get; set; }
        [Reactive] public int NumberOfRacings { get; set; }
        [Reactive] public int NumberOfRapidAccelerations { get; set; }
        [Reactive] public int NumberOfSpeedings { get; set; }

        #endregion ValueTitles

        [Reactive] public bool IsNoTripsMessageVisible { get; set; }

        /// <summary>
        /// Bounds for the start and end date pickers, recomputed by SetupDateMinMax whenever
        /// TripsStartDate changes.
        /// </summary>
        [Reactive] public DateTime StartDateMinimum { get; set; }
        [Reactive] public DateTime StartDateMaximum { get; set; }

        [Reactive] public DateTime EndDateMinimum { get; set; }
        [Reactive] public DateTime EndDateMaximum { get; set; }

        [Reactive] public string DurationTitle { get; set; }
        [Reactive] public string DistanceTitle { get; set; }
        [Reactive] public string FuelTitle { get; set; }
        [Reactive] public string IdlingTitle { get; set; }

        public ICommand NavigateToTotalTripReplayCommand { get; set; }

        /// <summary>
        /// Overwritten for every trip during a load, so after a load it holds the value for the
        /// last trip processed.
        /// </summary>
        public bool IsDropDownIconVisible { get; set; }


        public TripsListViewModel(ICoreServices services, AppDialogServices appDialogServices) : base(services)
        {
            _services = services;
            AppDialogServices = appDialogServices;
            MenuItems = new ObservableCollection<TripItemsListVm>();

            // Each cell gets the core services so it can reach the shared state service that
            // carries expand and collapse events.
            It = new DataTemplate(() => new ExpandCell(_services));

            It.SetBinding(ExpandCell.IsExpandedProperty, "IsExpanded");
            It.SetBinding(ExpandCell.TripStartTextProperty, "TripStartText");
            It.SetBinding(ExpandCell.TripEndTextProperty, "TripEndText");
            It.SetBinding(ExpandCell.TripStartTimeTextProperty, "TripStartTimeText");
            It.SetBinding(ExpandCell.TripEndTimeTextProperty, "TripEndTimeText");
            It.SetBinding(ExpandCell.IsGridVisibleProperty, "IsGridVisible");
            It.SetBinding(ExpandCell.IsGridEnabledProperty, "IsGridEnabled");
            It.SetBinding(ExpandCell.IsGridBottomSeparatorVisibleProperty, "IsGridBottomSeparatorVisible");
            It.SetBinding(ExpandCell.TripTypeProperty, "TripType");
            It.SetBinding(ExpandCell.TripTypeTextProperty, "TripTypeText");
            It.SetBinding(ExpandCell.DurationValueTextProperty, "DurationValueText");
            It.SetBinding(ExpandCell.DistanceValueTextProperty, "DistanceValueText");
            It.SetBinding(ExpandCell.FuelValueTextProperty, "FuelValueText");
            It.SetBinding(ExpandCell.IdlingValueTextProperty, "IdlingValueText");
            It.SetBinding(ExpandCell.DistanceLabelValueTextProperty, "DistanceLabelValueText");
            It.SetBinding(ExpandCell.DurationTitleProperty, "DurationTitle");
            It.SetBinding(ExpandCell.DistanceTitleProperty, "DistanceTitle");
            It.SetBinding(ExpandCell.FuelTitleProperty, "FuelTitle");
            It.SetBinding(ExpandCell.IdlingTitleProperty, "IdlingTitle");
            It.SetBinding(ExpandCell.CanChangeTripTypeProperty, "CanChangeTripType");

            // Read once at construction; a missing user detail record leaves trip-type changes off
            // for every row.
            Data.DataObjects.UserDetailDbo userDetail = UserDetailRepository.GetUserDetail(_currentUserId);
            _canChangeTripType = userDetail?.ChangeTripType ??false;

            //default start/end date on app launch
            TripsStartDate = FirstMomentOfTheDay(DateTime.Now).Subtract(TimeSpan.FromDays(2));
            // LastMomentOfTheDay clamps to the current time, so the default end is now and the
            // default start is midnight two days back.
            TripsEndDate = LastMomentOfTheDay(DateTime.Now);

            // Runs after both dates are set because WhenAnyValue emits the current start date at
            // once, so the picker bounds are computed from these defaults.
            SetupDatePickerObservables();

            SetupObservables();
            SetupCommands();
        }

        /// <summary>
        /// Async void, so the caller cannot await the load; LoadTrips catches its own errors and
        /// shows an alert.
        /// </summary>
        public async void Init(TripListNavArgs args)
        {
            assetId = args.AssetId;
            await LoadTrips();
        }
      

        public async Task LoadTrips()
        {
            // The loading dialog is disposed when the using block ends, after a successful load or
            // after the error alert.
            using (UserDialogs.Instance.Loading(Strings.Loading, cancelText: null))
            {
                try
                {
                    // Clearing first lets the list empty while the request runs; the new groups
                    // are built in tempMenuItems and assigned in one step at the end.
                    MenuItems = new ObservableCollection<TripItemsListVm>();
                    ObservableCollection<TripItemsListVm> tempMenuItems = new ObservableCollection<TripItemsListVm>();

                    // TripsEndDate is kept and restored across the await, because a date-change
                    // event or a quick-date action can change it while the request is in flight.
                    // The end date picker holds the day at midnight, so the query runs to the
                    // end day's last moment.
                    _lastTripsEndDate = TripsEndDate;
                    var assetTripList = await TripReplayWebRepo.GetTrips(assetId,
                        TripsStartDate, LastMomentOfTheDay(TripsEndDate));
                    TripsEndDate = _lastTripsEndDate;
                    // The counters are reset after the await, so that overlapping loads each
                    // count their own trips only.
                    NumberOfCrashes = NumberOfHarshBreakings = NumberOfHarshCornerings = NumberOfRacings = NumberOfRapidAccelerations = NumberOfSpeedings = 0;
                    // Trips are grouped by the calendar date of their local start time and the
                    // groups ordered by that date ascending; a trip without a start timestamp
                    // makes Value throw, which ends in the error alert.
                    var groupList = assetTripList.GroupBy(x => x.StartPoint.LocalTimeStamp.Value.Date).Select(g => g.ToList()).OrderBy(g => g.First().StartPoint.LocalTimeStamp.Value.Date).ToList();

                    IsNoTripsMessageVisible = groupList.Count == 0;

                    foreach (var assetTripDetailListPerDay in groupList)
                    {
                        var tempItemList = new TripItemsListVm();
                        // Header uses the abbreviated month, two-digit day and four-digit year,
                        // formatted with the current culture.
                        tempItemList.HeaderName = assetTripDetailListPerDay.FirstOrDefault().StartPoint.LocalTimeStamp.Value.Date.ToString("MMM dd, yyyy");

                        // Within a day, rows are ordered by start time.
                        foreach (var tripList in assetTripDetailListPerDay.OrderBy(trip => trip.StartPoint.LocalTimeStamp.Value))
                        {
                            NumberOfCrashes += tripList.NumberOfCrashes;
                            NumberOfHarshBreakings += tripList.NumberOfHarshBreakings;
                            NumberOfHarshCornerings += tripList.NumberOfHarshCornerings;
                            NumberOfRacings += tripList.NumberOfRacings;
                            NumberOfRapidAccelerations += tripList.NumberOfRapidAccelerations;
                            NumberOfSpeedings += tripList.NumberOfSpeedings;

                            // Address parts are joined with single spaces inside parentheses; an
                            // empty part leaves a doubled space.
                            string tripStart = $"({tripList.StartPoint.Address.Street} {tripList.StartPoint.Address.City} {tripList.StartPoint.Address.ProvinceCode})";
                            string tripEnd = $"({tripList.EndPoint.Address.Street} {tripList.EndPoint.Address.City} {tripList.EndPoint.Address.ProvinceCode})";

                            IsDropDownIconVisible = tripList.TripType == TripTypeEnum.TAGGED_TRIP;

                            // Each row gets this view model as its parent, so row actions can call
                            // back into it.
                            tempItemList.Add(new TripItemViewModel(this, AppDialogServices)
                            {
                                AssetId = tripList.AssetId,
                                Id = tripList.TripId,
                                TripStartText = tripStart,
                                TripEndText = tripEnd,
                                TripStartTimeText = string.Format("{0:t}", tripList.StartPoint.LocalTimeStamp.Value),
                                TripEndTimeText = string.Format("{0:t}", tripList.EndPoint.LocalTimeStamp.Value),
                                TripStartTime = tripList.StartPoint.LocalTimeStamp.Value,
                                TripEndTime = tripList.EndPoint.LocalTimeStamp.Value,
                                TripType = tripList.TripType,
                                TripTypeText = tripList.TripType == TripTypeEnum.Private ? Strings.PrivateTrip : Strings.BusinessTrip,
                                IsDropDownIconVisible = IsDropDownIconVisible,
                                DurationValueText = FormatterHelper.GetTotalHoursAndMinutes(tripList.TotalDurationInSeconds),
                                DistanceValueText = BreadcrumbHelper.GetDistanceValueText(tripList, UserSettings.IsMetric, Strings),
                                FuelValueText = BreadcrumbHelper.GetFuelValueText(tripList, UserSettings.IsMetric, Strings),
                                IdlingValueText = BreadcrumbHelper.GetIdlingValueText(tripList),
                                DurationTitle = Strings.DurationTitle,
                                DistanceTitle = Strings.DistanceTitle,
                                IdlingTitle = Strings.Idling,
                                FuelTitle = Strings.FuelTitle,
                                CanChangeTripType = _canChangeTripType
                            });
                        }

                        tempMenuItems.Add(tempItemList);
                    }
                    MenuItems = tempMenuItems;
                }
                catch (Exception)
                {
                    // Any failure, in the request or in building the rows, leaves MenuItems empty
                    // and shows the load error.
                    UserDialogsHelper.ShowAlert(Services.Dialogs, Strings.ErrorLoadingData, AppDialogServices);
                }
            };
        }

        void SetupObservables()
        {
            // Kept in _sub so Dispose can end it; OnActivated checks only _sub to decide whether
            // to subscribe again.
            _sub = _services.CommonStateService.WhenDidExpandColapseCell.Subscribe(item =>
            {
                OnTripExpanded(item);
            });

            // Async lambda, so each date change starts a load without waiting for one already
            // running. The start date is set first, so the start-date watcher runs against the old
            // end date; the end date from the event is then assigned over whatever that watcher
            // set.
            _subTotal = _services.CommonStateService.WhenDidChangeDates.Subscribe(async args =>
            {
                TripsStartDate = args.TripsStartDate;
                TripsEndDate = args.TripsEndDate;

                await LoadTrips();
            });
        }

        void SetupCommands()
        {
            // The dates are read when the command runs, so the summary page gets the range
            // currently shown.
            NavigateToTotalTripReplayCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                await _services.ViewModelNavigator.Push<TripListTotalInfoViewModel>(new TotalTripInfoNavArgs
                {
                    AssetId = this.assetId,
                    TripsStartDate = TripsStartDate,
                    TripsEndDate = TripsEndDate
                });
            });
        }

        /// <summary>
        /// Offers Today, Yesterday, LastWeek and LastMonth; each option sets both dates and
        /// reloads, and Cancel does nothing.
        /// </summary>
        public void QuickDateSelect()
        {
            var config = new ActionSheetConfig();
            // Computed once when the sheet opens and captured by every option; lastMomentOfTheDay
            // is the current time because LastMomentOfTheDay clamps to now.
            DateTime firstMomentOfTheDay = FirstMomentOfTheDay(DateTime.Now);
            DateTime lastMomentOfTheDay = LastMomentOfTheDay(DateTime.Now);

            config.Add(Strings.Today,
                       new Action(async () =>
                       {
                           TripsStartDate = firstMomentOfTheDay;
                           TripsEndDate = lastMomentOfTheDay;
                           await LoadTrips();
                       }),
                       null);
            config.Add(Strings.Yesterday,
                       new Action(async () =>
                       {
                           // The end is the clamped current time minus one day; LoadTrips extends
                           // the end date to the last moment of its day, so the query still covers
                           // all of yesterday.
                           TripsStartDate = firstMomentOfTheDay.Subtract(TimeSpan.FromDays(1));
                           TripsEndDate = lastMomentOfTheDay.Subtract(TimeSpan.FromDays(1));
                           await LoadTrips();
                       }),
                       null);
            config.Add(Strings.LastWeek,
                       new Action(async () =>
                       {
                           TripsStartDate = firstMomentOfTheDay.Subtract(TimeSpan.FromDays(7));
                           TripsEndDate = lastMomentOfTheDay;
                           await LoadTrips();
                       }),
                       null);
            config.Add(Strings.LastMonth,
                       new Action(async () =>
                       {
                           // AddMonths keeps the day of month where it exists, so a range starting
                           // on the 31st starts on the last day of a shorter previous month.
                           TripsStartDate = firstMomentOfTheDay.AddMonths(-1);
                           TripsEndDate = lastMomentOfTheDay;
                           await LoadTrips();
                       }),
                       null);
            config.SetCancel(Strings.Cancel, null, null);
            config.UseBottomSheet = true;
            _services.Dialogs.ActionSheet(config);
        }

        /// <summary>
        /// Async void event handler; every exception, including a failed request, is caught and
        /// shown as the trip load error.
        /// </summary>
        public async void OnTripSelected(TripItemViewModel item)
        {
            try
            {
                using (UserDialogsHelper.ShowLoading(_services.Dialogs, Strings.Loading, AppDialogServices))
                {
                    // Queries exactly the row's start-to-end window to find the server's current
                    // record for that trip.
                    List<AssetTrip> assetTripList = await TripReplayWebRepo.GetTrips(item.AssetId, item.TripStartTime, item.TripEndTime);

                    // Matches on both local timestamps exactly; when no trip matches, the row's
                    // own Id is used for the detail request.
                    AssetTrip tripBasedOnTime = assetTripList?.FirstOrDefault(x =>
                        x.StartPoint.LocalTimeStamp == item.TripStartTime &&
                        x.EndPoint.LocalTimeStamp == item.TripEndTime);

                    AssetTripDetails tripDetail = await TripReplayWebRepo.GetTripDetailByTripId(tripBasedOnTime == null
                                                                                                    ? item.Id
                                                                                                    : tripBasedOnTime.TripId);

                    await _services.ViewModelNavigator.Push<TripReplayViewModel>(new TripReplayNavArgs()
                    {
                        TripId = tripDetail.TripId,
                        TripStartTime = item.TripStartTime,
                        TripEndTime = item.TripEndTime,
                        InitialLat = tripDetail.Snapshots.FirstOrDefault().GPSPosition.Latitude,
                        InitialLng = tripDetail.Snapshots.FirstOrDefault().GPSPosition.Longitude,
                    });
                }
            }
            catch (Exception ex)
            {
                UserDialogsHelper.ShowAlert(Services.Dialogs, Strings.ErrorLoadingTrip, AppDialogServices);
            }
        }

        /// <summary>
        /// Both branches assign the same values and differ only in order: with IsMaxFirst the
        /// end-date bounds are set before the start-date bounds. The start picker spans midnight
        /// five years ago to midnight today. The end picker spans TripsStartDate to one month after
        /// it, capped at now. Example: a start at midnight on the 10th gives an end maximum of the
        /// last moment of the 10th of the next month, or now if that is later than now.
        /// </summary>
        void SetupDateMinMax(bool IsMaxFirst = false)
        {
            //to -inf until today
            DateTime todayFirstMomentOfTheDay = FirstMomentOfTheDay(DateTime.Now);

            //to -inf until the date which is experited in combination with start trip date
            DateTime lastMomentOfTheDay = TripsStartDate.AddMonths(1);
            // This clamp already caps the value at now; the comparisons below compare it against
            // now again.
            lastMomentOfTheDay = LastMomentOfTheDay(lastMomentOfTheDay);

            if (IsMaxFirst)
            {
                //cannot exceed period of 1 month
                EndDateMaximum = lastMomentOfTheDay.CompareTo(DateTime.Now) > 0 ? DateTime.Now : lastMomentOfTheDay;
                EndDateMinimum = TripsStartDate;

                //should be bounded to max from expiration date
                StartDateMaximum = todayFirstMomentOfTheDay;
                StartDateMinimum = todayFirstMomentOfTheDay.AddYears(-5);
                return;
            }

            //should be bounded to max from expiration date
            StartDateMinimum = todayFirstMomentOfTheDay.AddYears(-5);
            StartDateMaximum = todayFirstMomentOfTheDay;

            //cannot exceed period of 1 month
            EndDateMinimum = TripsStartDate;
            EndDateMaximum = lastMomentOfTheDay.CompareTo(DateTime.Now) > 0 ? DateTime.Now : lastMomentOfTheDay;
        }

        void SetupDatePickerObservables()
        {
            // Fires once when subscribing and again on every start-date change. Changes to the end
            // date alone do not run it.
            this.WhenAnyValue(x => x.TripsStartDate).Subscribe(x =>
            {
                // True when the start is after the end; this only chooses the order in which
                // SetupDateMinMax sets the bounds.
                var minMaxFirstModifier = TripsStartDate.CompareTo(TripsEndDate) > 0;
                SetupDateMinMax(minMaxFirstModifier);

                //when user changes start date there is no guarentee that End date will be
                //in valid range of max allowed query. If it's oudside of it we need to change EndDate
                //as well because quering API with range longer then 1 month> is causing exception
                if (TripsStartDate.AddMonths(1).AddDays(1).CompareTo(TripsEndDate) < 0 ||
                     TripsStartDate.AddDays(1).CompareTo(TripsEndDate) > 0 )
                {
                       TripsEndDate = LastMomentOfTheDay(TripsStartDate);
                }
            });
        }

        /// <summary>
        /// The item is toggled before the search, so it stays toggled even when no group contains
        /// it.
        /// </summary>
        public void OnTripExpanded(TripItemViewModel item)
        {
            var changedItem = GetUpdatedItemFrom(item);
            var outerItem = new TripItemsListVm();
            bool found = false;
            foreach (var tripItem in MenuItems)
            {
                foreach (var innerItem in tripItem)
                {
                    // Ids are compared as strings.
                    if (innerItem.Id.ToString() == changedItem.Id.ToString())
                    {
                        outerItem = tripItem;
                        found = true;
                        break;
                    }
                }

                if (found)
                    break;
            }

            if (found)
            {
                // changedItem is the same instance as item, so this slot gets back the object it
                // already holds.
                outerItem[outerItem.IndexOf(item)] = changedItem;
                // The groups are plain lists that do not announce changes; putting the group back
                // into the observable collection raises a replace notification so the list redraws
                // that group.
                MenuItems[MenuItems.IndexOf(outerItem)] = outerItem;
            }
        }

        /// <summary>
        /// Returns one tick before the next midnight, or now if that moment is still in the future.
        /// Example: on the current day at 10:00 the result is 10:00; for any earlier day the result
        /// is 23:59:59.9999999 of that day.
        /// </summary>
        DateTime LastMomentOfTheDay(DateTime dateTime)
        {
            var tomorrow = dateTime.Date.AddDays(1);
            var desiredOutcome =  tomorrow.AddTicks(-1);

            if (desiredOutcome.CompareTo(DateTime.Now) <= 0)
                return desiredOutcome;
            else
                return DateTime.Now;
        }

        DateTime FirstMomentOfTheDay(DateTime dateTime)
        {
            return dateTime.Date;
        }

        /// <summary>
        /// Changes the item in place and returns the same instance; every expanded row has its
        /// drop-down icon shown, whatever its trip type.
        /// </summary>
        TripItemViewModel GetUpdatedItemFrom(TripItemViewModel item)
        {
            item.IsExpanded = !item.IsExpanded;

            item.CanChangeTripType = _canChangeTripType;
            item.IsDropDownIconVisible = true;

            return item;
        }

        public void Dispose()
        {
            // The fields are nulled so that OnActivated subscribes again, and a second call does
            // nothing.
            _sub?.Dispose();
            _sub = null;
            _subTotal?.Dispose();
            _subTotal = null;
        }

        public override void OnActivated()
        {
            base.OnActivated();
            if (_sub == null)
                SetupObservables();
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            Dispose();
        }

        /// <summary>
        /// One day's group for the grouped list: the trips of that day plus the header text built
        /// in LoadTrips.
        /// </summary>
        public class TripItemsListVm : List<TripItemViewModel>
        {
            public string HeaderName { get; set; }
        }
    }
}

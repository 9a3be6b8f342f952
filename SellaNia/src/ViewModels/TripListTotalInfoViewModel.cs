/*
 * Loads an asset's trips for a chosen date range and turns them into display totals: trip count,
 * duration, distance, idling share, average fuel economy and per-event counts. The constructor
 * sets a default range and subscribes to date changes, and then Init supplies the navigation
 * arguments and runs the first load. LoadTotalTripsData sums the event counts over every trip, but
 * adds duration, distance and idling only for trips that are not Idle, and averages the fuel
 * economy of the trips that qualify. Date changes from the pickers or QuickDateSelect recompute
 * the picker bounds and copy the range into the shared navigation arguments. That copy happens
 * only once Init has stored them.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using SellaNia.Models;
using SellaNia.Services;
using SellaNia.Utils.Helpers;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.ViewModels.Infrastructure;
using ZentaTro.SellaNia.API.Contracts.Enums;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;
using ImageSource = Xamarin.Forms.ImageSource;

namespace SellaNia.ViewModels
{
    public class TripListTotalInfoViewModel : CoreViewModel
    {
        #region Private Members

        /// <summary>
        /// Metres per international mile; converts the summed metres into miles for the imperial
        /// text.
        /// </summary>
        private const double DistanceImperialConversionFactor = 1609.344d;
        private const double FuelEconomyImperialConversionFactor = 2.35214583d;

        /// <summary>
        /// Formats a number with exactly two decimal places, for example 25 becomes "25.00".
        /// </summary>
        private const string DoubleDecimalFormat = "{0:0.00}";

        private Guid assetId { get; set; } 

        private ICoreServices _services { get; set; }

        /// <summary>
        /// Holds the end date across the await in LoadTotalTripsData.
        /// </summary>
        private DateTime _lastTripsEndDate { get; set; }

        #endregion

        #region Service level properties

        /// <summary>
        /// The date properties are watched by SetupDatePickerObservables, so every assignment can
        /// move the end date, the picker bounds and the shared arguments.
        /// </summary>
        [ReactiveAttribute] public DateTime TripsStartDate { get; set; }
        [ReactiveAttribute] public DateTime TripsEndDate { get; set; }
        [ReactiveAttribute] public int NumberOfCrashes { get; set; }
        [ReactiveAttribute] public int NumberOfHarshBreakings { get; set; }
        [ReactiveAttribute] public int NumberOfHarshCornerings { get; set; }
        [ReactiveAttribute] public int NumberOfRacings { get; set; }
        [ReactiveAttribute] public int NumberOfRapidAccelerations { get; set; }
        [ReactiveAttribute] public int NumberOfSpeedings { get; set; }
        /// <summary>
        /// Set together from the same test, so exactly one of the two flags is true after a load.
        /// </summary>
        [ReactiveAttribute] public bool IsNoTripsMessageVisible { get; set; }
        [ReactiveAttribute] public bool IsTotalTripsGridVisible { get; set; }
        [ReactiveAttribute] public string NumberOfTripsValueText { get; set; }
        [ReactiveAttribute] public string TotalDurationValueText { get; set; }
        [ReactiveAttribute] public string TotalDistanceValueText { get; set; }
        [ReactiveAttribute] public string TotalFuelValueText { get; set; }
        [ReactiveAttribute] public string TotalIdlingValueText { get; set; }
        /// <summary>
        /// Recomputed by SetupDateMinMax each time the start date changes.
        /// </summary>
        [ReactiveAttribute] public DateTime StartDateMinimum { get; set; }
        [ReactiveAttribute] public DateTime StartDateMaximum { get; set; }
        [ReactiveAttribute] public DateTime EndDateMinimum { get; set; }
        [ReactiveAttribute] public DateTime EndDateMaximum { get; set; }

        /// <summary>
        /// Null until Init runs, which keeps UpdateStartAndEndTripForTripScreen from notifying
        /// during construction.
        /// </summary>
        private TotalTripInfoNavArgs _args { get; set; }

        #endregion

        #region Event handlers

        /// <summary>
        /// Pops the current page off the navigator; it does not push a new one.
        /// </summary>
        public ICommand NavigateToTripReplayCommand { get; set; }
        #endregion

        #region Image source
        public ImageSource DurationSource => ImageSource.FromFile(Theme.DurationFileName);
        #endregion

        #region Constructor + Initialize

        /// <inheritdoc />
        public TripListTotalInfoViewModel(ICoreServices services) : base(services)
        {
            _services = services;
            // The default range runs from midnight two days before today to the end of today, and
            // LastMomentOfTheDay clamps that end to the current time.
            TripsStartDate = FirstMomentOfTheDay(DateTime.Now).Subtract(TimeSpan.FromDays(2));
            TripsEndDate = LastMomentOfTheDay(DateTime.Now);
            // WhenAnyValue emits the current value when it is subscribed, so the start-date
            // handler runs once here with the defaults above, while _args is still null.
            SetupDatePickerObservables();

            NavigateToTripReplayCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                await services.ViewModelNavigator.Pop();
            });
        }

        /// <summary>
        /// The start is assigned before the end, so the start handler may first reset the end
        /// against the old end date, and the next line then overwrites it with the argument's
        /// value. _args is stored last, so neither assignment calls the common state service.
        /// </summary>
        public async void Init(TotalTripInfoNavArgs args)
        {
            assetId = args.AssetId;
            TripsStartDate = args.TripsStartDate;
            TripsEndDate = args.TripsEndDate;
            _args = args;

            await LoadTotalTripsData();
        }
        #endregion

        #region Methods
        public async Task LoadTotalTripsData()
        {
            // Disposing the handle closes the loading indicator when the block ends, and also when
            // the request throws.
            using (UserDialogs.Instance.Loading(Strings.Loading))
            {
                // The end date is saved before the request and put back after it. A change made
                // while the request is running does not replace the range that was queried. The
                // end date picker holds the day at midnight, so the query runs to the end day's
                // last moment.
                _lastTripsEndDate = TripsEndDate;
                var trips = await TripReplayWebRepo.GetTrips(assetId, TripsStartDate, LastMomentOfTheDay(TripsEndDate));
                TripsEndDate = _lastTripsEndDate;
                // Reset after the await, so that overlapping loads each count their own trips only.
                NumberOfRapidAccelerations = NumberOfSpeedings = NumberOfRacings = NumberOfHarshCornerings = NumberOfHarshBreakings = NumberOfCrashes = 0;
                // The totals are summed across all groups, so grouping by local start day does not
                // change them. The list is empty only when no trips came back.
                var tripsGroupedByDate = trips
                    .GroupBy(x => x.StartPoint.LocalTimeStamp.Value.Date)
                    .Select(g => g.ToList())
                    .ToList();

                IsNoTripsMessageVisible = tripsGroupedByDate.Count == 0;
                IsTotalTripsGridVisible = !IsNoTripsMessageVisible;

                // The accumulators are ints and are passed straight to the text formatters below.
                var totalDuration = 0;
                var totalDistanceTravelled = 0;
                var totalNoOfTrips = 0;
                var noOfTripsForFuelEconomy = 0;
                var totalIdlingInSeconds = 0;
                var totalFuelEconomy = 0M;


                foreach (var oneDayTrips in tripsGroupedByDate)
                {
                    for (var i = 0; i < oneDayTrips.Count; i++)
                    {
                        var trip = oneDayTrips[i];
                        NumberOfCrashes += trip.NumberOfCrashes;
                        NumberOfHarshBreakings += trip.NumberOfHarshBreakings;
                        NumberOfHarshCornerings += trip.NumberOfHarshCornerings;
                        NumberOfRacings += trip.NumberOfRacings;
                        NumberOfRapidAccelerations += trip.NumberOfRapidAccelerations;
                        NumberOfSpeedings += trip.NumberOfSpeedings;

                        // Idle trips still add their event counts, and they are counted in
                        // totalNoOfTrips, but they add no duration, distance or idling.
                        if (trip.TripType == TripTypeEnum.Idle)
                            continue;

                        totalDuration += trip.TotalDurationInSeconds;
                        totalDistanceTravelled += trip.TotalDistanceInMeters;
                        totalIdlingInSeconds += trip.TotalIdlingTimeInSeconds;
                    }

                    totalNoOfTrips += oneDayTrips.Count;
                    // The fuel-economy divisor counts the same trips that are added to the sum
                    // below: those with a distance above zero and a non-zero fuel economy value.
                    noOfTripsForFuelEconomy += oneDayTrips.Where(o => o.FuelEconomy.HasValue && o.FuelEconomy.Value != 0 && o.TotalDistanceInMeters > 0).Count();

                    // Each qualifying value is converted for the current unit setting with that
                    // trip's multiplier before it is summed, so the average below is already in
                    // display units.
                    totalFuelEconomy += oneDayTrips
                        .Where(o => o.FuelEconomy.HasValue && o.FuelEconomy.Value != 0 && o.TotalDistanceInMeters > 0)
                        .Sum(o => o.FuelEconomy.Value.ConvertFuelEconomyValue(UserSettings.IsMetric,
                            o.FuelConsumptionMultiplierFactor));

                }

                NumberOfTripsValueText = totalNoOfTrips.ToString();
                TotalDurationValueText = GetTotalDurationText(totalDuration);
                TotalDistanceValueText = GetTotalDistanceValueText(totalDistanceTravelled);
                TotalIdlingValueText = GetTotalIdlingValueText(totalIdlingInSeconds, totalDuration);
                var fuelEconomyValue = 0M;
                // When no trip qualifies, the value stays 0 and the fuel text shows NA; otherwise
                // it is a plain mean, so trips at 8 and 10 give 9.
                if (noOfTripsForFuelEconomy != 0)
                {
                    fuelEconomyValue = totalFuelEconomy / noOfTripsForFuelEconomy;
                }

                TotalFuelValueText = GetTotalFuelValueText(fuelEconomyValue);
            }
        }

        /// <summary>
        /// Each option assigns the start before the end, so the start handler checks the new start
        /// against the previous end before the end is replaced, and then the option reloads the
        /// totals.
        /// </summary>
        public void QuickDateSelect()
        {
            var options = new ActionSheetConfig();

            var today = FirstMomentOfTheDay(DateTime.Now);
            var todayFinal = LastMomentOfTheDay(DateTime.Now);

            options.Add(Strings.Today, async () =>
            {
                TripsStartDate = today;
                TripsEndDate = todayFinal;
                await LoadTotalTripsData();
            });

            options.Add(Strings.Yesterday, async () =>
            {
                TripsStartDate = today.Subtract(TimeSpan.FromDays(1));
                TripsEndDate = todayFinal.Subtract(TimeSpan.FromDays(1));
                await LoadTotalTripsData();
            });

            options.Add(Strings.LastWeek, async () =>
            {
                TripsStartDate = today.Subtract(TimeSpan.FromDays(7));
                TripsEndDate = todayFinal;
                await LoadTotalTripsData();
            });

            options.Add(Strings.LastMonth, async () =>
            {
                // The range starts at the same day-of-month one month back, at midnight, and ends
                // at the current time.
                TripsStartDate = today.AddMonths(-1);
                TripsEndDate = todayFinal;
                await LoadTotalTripsData();
            });

            options.SetCancel(Strings.Cancel);

            options.UseBottomSheet = true;

            _services.Dialogs.ActionSheet(options);
        }

        private string GetTotalDurationText(int seconds)
        {
            return string.Format(DoubleDecimalFormat, (seconds / 60)) + " " + Strings.Min;
        }

        /// <summary>
        /// The int total is widened to double. In metric it is divided by 1000, in imperial by the
        /// mile factor, so 5000 m gives 5 km or about 3.11 mi.
        /// </summary>
        private string GetTotalDistanceValueText(double distanceInMeters)
        {
            if (UserSettings.IsMetric)
            {
                if (distanceInMeters == 0)
                    return "0 " + Strings.Km;

                return (distanceInMeters / 1000).GetDecimalValue(2) + Strings.Km;
            }

            if (distanceInMeters == 0) return "0 " + Strings.Mi;
            
            return (distanceInMeters / DistanceImperialConversionFactor).GetDecimalValue(2) + Strings.Mi;
        }

        /// <summary>
        /// A zero average stands for no qualifying trips and shows NA. Metric values keep two
        /// decimals and miles-per-gallon values keep one.
        /// </summary>
        private string GetTotalFuelValueText(decimal fuelEconomy)
        {
            if (fuelEconomy == 0M) return Strings.NA;

            if (UserSettings.IsMetric)
                return fuelEconomy.GetDecimalValue(2) + Strings.FuelEconomyMetricUnit;
            


            return fuelEconomy.GetDecimalValue(1) + Strings.Mpg;
        }

        /// <summary>
        /// Idling is a percentage of the summed non-idle duration. A zero on either side returns
        /// early, which also avoids dividing by zero, and 300 s of idling in 1200 s gives "25.00
        /// %".
        /// </summary>
        private static string GetTotalIdlingValueText(int totalIdlingTimeInSeconds, int totalDurationInSeconds)
        {
            if (totalIdlingTimeInSeconds == 0 || totalDurationInSeconds == 0)
                return "0 %";
            return string.Format(DoubleDecimalFormat, totalIdlingTimeInSeconds * 100 / totalDurationInSeconds) + " %";
        }

        /// <summary>
        /// The two branches set the same four values and differ only in the order the properties
        /// change. The true branch, used when the start has moved past the end, updates the end
        /// picker's bounds first.
        /// </summary>
        private void SetupDateMinMax(bool IsMaxFirst = false)
        {
            var today = FirstMomentOfTheDay(DateTime.Now);
            var maxDate = TripsStartDate.AddMonths(1);
            maxDate = LastMomentOfTheDay(maxDate);
            if (IsMaxFirst)
            {
                // The end can be chosen up to the end of the day one month after the start, but
                // never later than now, and never before the start.
                EndDateMaximum = maxDate.CompareTo(DateTime.Now) > 0 ? DateTime.Now : maxDate;
                EndDateMinimum = TripsStartDate;
                StartDateMaximum = today;
                StartDateMinimum = today.AddYears(-5);
            }
            else
            {
                StartDateMinimum = today.AddYears(-5);
                StartDateMaximum = today;
                EndDateMinimum = TripsStartDate;
                EndDateMaximum = maxDate.CompareTo(DateTime.Now) > 0 ? DateTime.Now : maxDate;
            }
        }
      
        private void SetupDatePickerObservables()
        {
            this.WhenAnyValue(x => x.TripsStartDate)
                .Subscribe(x =>
                {
                    SetupDateMinMax(TripsStartDate.CompareTo(TripsEndDate) > 0);
                    // The end is reset to the end of the start's day when the range exceeds a
                    // month plus a day, or when the end is less than a day after the start. For
                    // example, a start at midnight with an end at 18:00 the same day becomes a
                    // range ending at that day's last tick, or at now if that day is today.
                    if (TripsStartDate.AddMonths(1).AddDays(1).CompareTo(TripsEndDate) < 0 || TripsStartDate.AddDays(1).CompareTo(TripsEndDate) > 0)
                        TripsEndDate = LastMomentOfTheDay(TripsStartDate);
                    UpdateStartAndEndTripForTripScreen();
                });


            this.WhenAnyValue(x => x.TripsEndDate)
                .Subscribe(x =>
                {
                   UpdateStartAndEndTripForTripScreen();
                });
        }

        /// <summary>
        /// Writes the range into the argument object held since Init and passes that same object to
        /// OnTotalTripInfoDateChanged.
        /// </summary>
        private void UpdateStartAndEndTripForTripScreen()
        {
            if (_args == null) return;
            _args.TripsStartDate = TripsStartDate;
            _args.TripsEndDate = TripsEndDate;
            _services.CommonStateService.OnTotalTripInfoDateChanged(_args);
        }

        private DateTime LastMomentOfTheDay(DateTime dateTime)
        {
            // Midnight of the next day minus one tick gives the last representable moment of the
            // same day; for today the result is clamped to the current time.
            var dateTimeToCheck = dateTime.Date.AddDays(1).AddTicks(-1);
            return dateTimeToCheck.CompareTo(DateTime.Now) <= 0 ? dateTimeToCheck : DateTime.Now;
        }

        private DateTime FirstMomentOfTheDay(DateTime dateTime)
        {
            return dateTime.Date;
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Autofac;
using Plugin.DeviceInfo;
using ReactiveUI;
using SellaNia.Data.DataObjects;
using SellaNia.Models;
using SellaNia.Repositories;
using SellaNia.Services;
using SellaNia.Services.Navigation;
using SellaNia.Settings;
using SellaNia.StateServices;
using SellaNia.UI.Pages;
using SellaNia.Utils;
using SellaNia.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace SellaNia.Tests
{
    /// <summary>
    /// The jobs that rest on SellaNia.Repositories.Impl's repositories and SellaNia.Services.MapData.FcPolling's map data, through the container as the
    /// app builds it, with a seeded user signed in at the server stand-in (SELLANIA_SERVER).
    /// </summary>
    [Collection(TestDataDir.Collection)]
    public class DataJobsTests
    {
        /// <summary>
        /// The asset that the trips, totals and breadcrumb tests all query.
        /// </summary>
        static readonly Guid Truck12 = new Guid("5131df61-3d91-55c9-a304-d4dedd2fb6f2");

        [Fact]
        public Task SearchFindsTheClientsAssetsPoisAndAddressesAndAPickedOneGoesToTheMap() => MainThread.Run(async () =>
        {
            // A recording fake: it navigates nowhere and keeps each call, so the test can later
            // look for Pop.
            var navigator = RecordedCalls.For<IViewModelNavigator>();
            using var container = await TheApp.SignedIn(b => b.RegisterInstance(navigator).As<IViewModelNavigator>());
            var picked = new List<SearchNavArgs>();
            // Subscribed before anything is picked so the selection published by OnItemSelected is
            // captured; the using disposes the subscription when the test ends.
            using var subscription = container.Resolve<ICommonStateService>().WhenDidSelectedNavigationMapItem.Subscribe(picked.Add);
            var search = container.Resolve<SearchViewModel>();
            string[] Titles() => search.MenuItems.Select(i => i.TitleFormattedText?.ToString()).ToArray();

            search.Init(new CustomNavArgs());
            // Init fills the list asynchronously; typing before the four items arrive could race
            // the initial load.
            await MainThread.Until(() => search.MenuItems.Count == 4);
            search.SearchBarText = "van";
            // The lowercase "van" matching "Van 7" shows the filter ignores case.
            await MainThread.Until(() => Titles().SequenceEqual(new[] { "Van 7" }));
            // Its icon came with it and is kept for the next search.
            var van = container.Resolve<IAssetRepository>().GetAsset(search.MenuItems[0].Id);
            // A non-empty result from the image cache's asset folder shows the search already
            // fetched and stored the icon.
            Assert.NotEmpty(await container.Resolve<IImageCacheService>().GetImageData(van.ImageName, "SellaNiaAssetImages"));

            // The POI tab with the box cleared lists the client's POIs; then the text filters them.
            (search.SearchBarText, search.SelectedTab) = ("", SearchTabEnum.Pois);
            // Contains rather than an exact list, because POIs added by earlier tests (see the
            // Dock POI below) stay in the store.
            await MainThread.Until(() => Titles().Contains("Northwind Depot") && Titles().Contains("Head Office"));
            search.SearchBarText = "depot";
            await MainThread.Until(() => Titles().SequenceEqual(new[] { "Northwind Depot" }));

            // An address found by the geocoder near the user.
            (search.SearchBarText, search.SelectedTab) = ("Madison Chicago", SearchTabEnum.Locations);
            // Requiring every item to be a location item keeps leftover POI rows from the previous
            // tab from satisfying the wait.
            await MainThread.Until(() => search.MenuItems.Count > 0 && search.MenuItems.All(i => i.IsLocationSearchItem));
            Assert.True(await search.OnItemSelected(search.MenuItems[0]));
            var address = Assert.Single(picked);
            Assert.Contains("Madison", address.Address);
            // The precision argument rounds both values to one decimal, so 41.8827 passes as 41.9
            // == 41.9.
            Assert.Equal(41.88, address.Latitude, 1);
            // Picking an item also closes the search page.
            Assert.Contains(RecordedCalls.Of(navigator), c => c.Method == nameof(IViewModelNavigator.Pop));
        });

        [Fact]
        public Task TheTripsListShowsTheDaysTripsAndEventsTheTotalsAddThemUpAndAReplayMarksItsNodes() => MainThread.Run(async () =>
        {
            using var container = await TheApp.SignedIn();
            var trips = container.Resolve<TripsListViewModel>();
            // Set directly, in place of the navigation that would normally supply it.
            trips.assetId = Truck12;

            await trips.LoadTrips();
            var rows = trips.MenuItems.SelectMany(day => day).ToList();
            Assert.Equal(4, rows.Count);
            // Counts summed across all four trips: two speeding events and one harsh braking.
            Assert.Equal((2, 1), (trips.NumberOfSpeedings, trips.NumberOfHarshBreakings));
            Assert.All(rows, r => Assert.Contains("Chicago", r.TripStartText));
            // Three business trips and the latest, a private one.
            Assert.Equal(new[] { trips.Strings.BusinessTrip, trips.Strings.BusinessTrip, trips.Strings.BusinessTrip, trips.Strings.PrivateTrip },
                rows.OrderBy(r => r.TripStartTime).Select(r => r.TripTypeText));

            var totals = container.Resolve<TripListTotalInfoViewModel>();
            // Given the list's own date range so the totals cover the same four trips.
            totals.Init(new TotalTripInfoNavArgs { AssetId = Truck12, TripsStartDate = trips.TripsStartDate, TripsEndDate = trips.TripsEndDate });
            await MainThread.Until(() => totals.NumberOfTripsValueText != null);
            Assert.Equal(("4", 2, 1), (totals.NumberOfTripsValueText, totals.NumberOfSpeedings, totals.NumberOfHarshBreakings));

            // The replay of the first trip: its start and end, the speeding, headings in between.
            var first = rows.OrderBy(r => r.TripStartTime).First();
            var replay = container.Resolve<TripReplayViewModel>();
            await replay.Init(new TripReplayNavArgs { TripId = first.Id, TripStartTime = first.TripStartTime, TripEndTime = first.TripEndTime });
            var icons = replay.SnapshotItemSource.Select(x => x.SnapshotIconName).ToList();
            // One snapshot icon per reported node of the first trip: eleven.
            Assert.Equal(11, icons.Count);
            Assert.Equal(("map287.png", "map288.png", "map295.png"), (icons.First(), icons.Last(), icons[3]));
            // Skip(1).Take(9) yields nodes 1 to 9; inside Where, i is the position in that slice,
            // so i == 2 is node 3, the speeding node already checked.
            Assert.All(icons.Skip(1).Take(9).Where((_, i) => i != 2), icon => Assert.Contains(icon, new[] { "map016.png", "map144.png", "map145.png", "map146.png", "map147.png", "map148.png", "map149.png", "map150.png", "map151.png" }));
            replay.SelectMapCommand.Execute("ROADMAP");
            Assert.Equal(Xamarin.Forms.GoogleMaps.MapType.Street, replay.MapType);
            replay.SelectMapCommand.Execute("HYBRID");
            Assert.Equal(Xamarin.Forms.GoogleMaps.MapType.Hybrid, replay.MapType);

            // With no connection the trips can't be loaded, and the list says so.
            using var offline = await TheApp.SignedIn(b => b.RegisterInstance(RecordedCalls.For<INetwork>()).As<INetwork>());
            var unloaded = offline.Resolve<TripsListViewModel>();
            unloaded.assetId = Truck12;
            await unloaded.LoadTrips();
            // No exception reaches the test; the failure shows up only as an error dialog recorded
            // by the dialog fake.
            Assert.Contains(((RecordedUserDialogs)offline.Resolve<IUserDialogs>()).Shown, d => d.Message == unloaded.Strings.ErrorLoadingData);
        });

        [Fact]
        public Task TheTripListOpenedAgainListsYesterdaysTripsAndExpandsARow() => TheApp.Run(signIn: true, async () =>
        {
            // The signed-in map from the map tests: its view model and the marker source used to
            // tap pins.
            var (tracking, markers) = await MapJobsTests.TheMap();
            var map = TheApp.OnScreen;
            // Opens Truck 12's trips from its pin. It runs twice so the test also covers reopening
            // the list after popping back.
            async Task<(TripsListPage, TripsListViewModel)> OpenTrucksTrips()
            {
                markers.SendPinClicked(await MapJobsTests.PinOf(markers, "Truck 12"));
                await MainThread.Until(() => tracking.SelectedMarkerPanelTitle == "Truck 12", "Truck 12's panel");
                tracking.NavigateToTripReplayCommand.Execute(null);
                var page = await TheApp.Current<TripsListPage>();
                var list = (TripsListViewModel)page.BindingContext;
                await MainThread.Until(() => list.MenuItems.Count > 0, "the trips");
                return (page, list);
            }

            var (first, _) = await OpenTrucksTrips();
            await first.Navigation.PopAsync();
            // Popping must land on the same map page instance, or the second tap would not find
            // the panel.
            await MainThread.Until(() => TheApp.OnScreen == map, "the map");
            var (page, trips) = await OpenTrucksTrips();

            // Yesterday, as the end date picker holds it: the day at midnight.
            var yesterday = DateTime.Today.AddDays(-1);
            // The answer is queued before QuickDateSelect shows its action sheet; the reverse
            // order would leave the sheet unanswered.
            TheApp.Dialogs.AnswerNextActionSheet(trips.Strings.Yesterday);
            trips.QuickDateSelect();
            // Also ends on the no-trips message, so the following assertion fails at once instead
            // of waiting for a timeout.
            await MainThread.Until(() => trips.IsNoTripsMessageVisible || trips.MenuItems.Count > 0 && trips.MenuItems.All(day => day.All(r => r.TripStartTime.Date == yesterday)), "yesterday's trips");
            Assert.False(trips.IsNoTripsMessageVisible);

            // A row's arrow tapped expands it.
            var row = trips.MenuItems[0][0];
            // Reaches the rendered first cell of the first group through the ListView's templated
            // items, as a tap would.
            var cell = (ExpandCell)((ITemplatedItemsView<Cell>)page.FindByName<ListView>("lvTripReplay")).TemplatedItems.GetGroup(0)[0];
            cell.ToggleExpandCollapseTrip(row);
            Assert.True(row.IsExpanded);
        });

        [Fact]
        public Task AMapTypeChosenOnTheMapIsSavedForTheUser() => MainThread.Run(async () =>
        {
            using var container = await TheApp.SignedIn();
            var map = container.Resolve<TrackingMapViewModel>();
            var settings = container.Resolve<IUserSettings>();
            try
            {
                // The local switch happens at once; saving to the server happens asynchronously.
                map.SelectMapCommand.Execute("HYBRID");
                Assert.Equal(Xamarin.Forms.GoogleMaps.MapType.Hybrid, map.MapType);
                // The next start reads it back from the server.
                await MainThread.Until(async () =>
                {
                    // Reset before each read so that only a value fetched from the server can turn
                    // it back to HYBRID; the loop repeats until the save has landed.
                    settings.MapType = "ROADMAP";
                    await container.Resolve<IUserRepo>().GetAndSaveMapSettingsAsync();
                    return settings.MapType == "HYBRID";
                });
            }
            finally
            {
                // Puts the street map back so later tests, which share the server's stored
                // settings, start from it.
                map.SelectMapCommand.Execute("ROADMAP");
            }
        });

        [Fact]
        public Task TheBreadcrumbTrailListsTheAssetsPositionsOfTheChosenHoursAndPlaysThemOnAMap() => MainThread.Run(async () =>
        {
            var navigator = RecordedCalls.For<IViewModelNavigator>();
            using var container = await TheApp.SignedIn(b => b.RegisterInstance(navigator).As<IViewModelNavigator>());
            var list = container.Resolve<BreadcrumbTrailListViewModel>();

            list.Init(new BreadcrumbTrailNavArgs { AssetId = Truck12 });
            await MainThread.Until(() => list.ItemsSource.Count > 0 && !list.IsLoadingMessageVisible);
            var day = list.ItemsSource.ToList();
            // Snapshot ids come from the store's increasing counter, one per node, so no two rows
            // may share one.
            Assert.Equal(day.Count, day.Select(i => i.SnapshotId).Distinct().Count());
            Assert.All(day, i => Assert.NotNull(i.StatusImage));
            Assert.Contains(day, i => i.ResourceText == "Maria Lopez" && i.AddressText.Contains("Chicago"));

            // A tapped row plays the listed positions on a map, starting at the tapped one.
            list.OnSnapshotSelected(day[1]);
            // Exactly one push to the play view model; its navigation arguments are reused to
            // initialise the player directly.
            var args = (BreadcrumbTrailNavArgs)Assert.Single(RecordedCalls.Of(navigator), c => c.Method == "Push<BreadcrumbTrailMapPlayViewModel>").Args[0];
            var play = container.Resolve<BreadcrumbTrailMapPlayViewModel>();
            play.Init(args);
            await play.LoadBreadcrumbTrailSnapshotsAsync();
            // The player keeps the list's positions in the same order, and the tapped row (index
            // 1) is where it starts.
            Assert.Equal(day.Select(i => i.SnapshotId), play.SnapshotItemSource.Select(s => s.SnapshotIdOriginal));
            Assert.Equal(day[1].SnapshotId, play.InitialSnapshotId);
            play.SelectMapCommand.Execute("ROADMAP");
            Assert.Equal(Xamarin.Forms.GoogleMaps.MapType.Street, play.MapType);

            // The last three hours hold only the latest trip.
            ((RecordedUserDialogs)container.Resolve<IUserDialogs>()).AnswerNextActionSheet($"3 {list.Strings.HoursShort}");
            list.QuickHoursSelect();
            // A nonzero count smaller than the full day's, read only once loading has finished.
            await MainThread.Until(() => list.ItemsSource.Count > 0 && list.ItemsSource.Count < day.Count && !list.IsLoadingMessageVisible);
        });

        [Fact]
        public Task APoiAddedAtADroppedPinTakesItsAddressAndAFreeName() => MainThread.Run(async () =>
        {
            var navigator = RecordedCalls.For<IViewModelNavigator>();
            using var container = await TheApp.SignedIn(b => b.RegisterInstance(navigator).As<IViewModelNavigator>());
            var added = new List<bool>();
            using var subscription = container.Resolve<ICommonStateService>().WhenDidAddNewPoi.Subscribe(added.Add);
            var form = container.Resolve<AddNewPoiViewModel>();

            // Only a formatted address and coordinates are given; the form has to split the
            // address into its fields.
            form.Init(new NewPoiNavArgs { mapItem = new MapItemDbo { Description = "47 N State St, Chicago, IL 60602, United States", LastKnownLatitude = 41.8827, LastKnownLongitude = -87.6278 } });
            await MainThread.Until(() => form.CityText == "Chicago");
            // The country comes back as the three-letter code that address forms use.
            Assert.Equal(("USA", "IL", "47 N State St"), (form.CountryText, form.ProvinceStateText, form.StreetNumberNameText));

            // An existing POI's name: the form must reject it and keep Continue disabled.
            form.PoiTitleText = "Northwind Depot";
            await MainThread.Until(() => form.PoiTitleDescriptionError == form.Strings.PoiDescriptionErrorMsg);
            Assert.False(form.IsContinueEnabled);
            // Eight hex characters from a new Guid give a name no earlier run has stored.
            var name = "Dock " + Guid.NewGuid().ToString("N").Substring(0, 8);
            form.PoiTitleText = name;
            await MainThread.Until(() => form.IsContinueEnabled);

            // The command's result is itself a Task: the first await yields it and the second
            // waits for the save to finish.
            await await ((ReactiveCommand<Unit, Task>)form.ContinueCommand).Execute();
            // Exactly one notification that a POI was added, and it reports success.
            await MainThread.Until(() => added.SequenceEqual(new[] { true }));
            var stored = Assert.Single(container.Resolve<IPoiRepository>().GetItems(), p => p.Description == name);
            Assert.Equal(("Chicago", 41.8827), (stored.City, stored.Latitude));
            var listed = await container.Resolve<IAssetPoiService>().GetPoisForSearch(name);
            // The server's search returns only the new POI, under the id that the local repository
            // holds.
            Assert.Equal(stored.ID, Assert.Single(listed.Data).ID);
        });
    }
}

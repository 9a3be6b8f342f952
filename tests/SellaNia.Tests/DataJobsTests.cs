using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Autofac;
using ReactiveUI;
using SellaNia.Data.DataObjects;
using SellaNia.Identity;
using SellaNia.Maps;
using SellaNia.Models;
using SellaNia.Repositories;
using SellaNia.Services;
using SellaNia.Services.MapData;
using SellaNia.Services.Navigation;
using SellaNia.Settings;
using SellaNia.StateServices;
using SellaNia.Utils.Constants;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.ViewModels;
using Xunit;
using ZENLANIX;
using ZENLANIX.Auth.Api.Client;
using ZENLANIX.Auth.Settings;
using ZentaTro.SellaNia.API.Contracts;

namespace SellaNia.Tests
{
    /// <summary>
    /// Answers as the empty stand-in does and records each call, a generic method's under its
    /// name with its type arguments (e.g. "Push&lt;AccountCreatedViewModel&gt;").
    /// </summary>
    public class RecordedCalls : CoreModuleTests.EmptyAnswers
    {
        public List<(string Method, object[] Args)> Calls { get; } = new List<(string, object[])>();

        public static T For<T>() where T : class => DispatchProxy.Create<T, RecordedCalls>();

        public static List<(string Method, object[] Args)> Of(object proxy) => ((RecordedCalls)proxy).Calls;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            lock (Calls)
                Calls.Add((method.IsGenericMethod ? $"{method.Name}<{string.Join(",", method.GetGenericArguments().Select(t => t.Name))}>" : method.Name, args));
            return base.Invoke(method, args);
        }
    }

    /// <summary>
    /// The jobs that rest on 015's repositories and 017's map data, through the container as the
    /// app builds it, with a seeded user signed in at the server stand-in (SELLANIA_SERVER).
    /// </summary>
    [Collection(TestDataDir.Collection)]
    public class DataJobsTests
    {
        /// <summary>
        /// CoreModuleTests' container with Omar of Northwind (client 10021, around Chicago) signed
        /// in as App signs a user in after the sign-in screens: with the tokens the auth API of his
        /// data center issued.
        /// </summary>
        internal static async Task<IContainer> SignedIn(Action<ContainerBuilder> alsoRegister = null)
        {
            var container = CoreModuleTests.Build(alsoRegister);
            var auth = new AuthClient(container.Resolve<IDefaultSettings>().ActiveDataCenter.Value.Value);
            var user = await auth.Authenticate("omar@northwind.test", "Omar2024!");
            var app = await auth.GetApplicationToken(user.UserId, AppConstants.SellaNiaAppId, "10021", user.Email, user.AuthenticationCode);
            container.Resolve<IUser>().SignIn(user.Email, app, new SellaNia.Settings.AuthenticationModel
            {
                UserId = user.UserId, Email = user.Email, FirstName = user.FirstName, LastName = user.LastName, AuthenticationCode = user.AuthenticationCode
            }, false);
            return container;
        }

        /// <summary>Waits on the main loop (the screens' updates arrive there) until the condition holds.</summary>
        internal static async Task Until(Func<Task<bool>> condition, int seconds = 5)
        {
            var met = false;
            for (var i = 0; i < seconds * 20 && !(met = await condition()); i++)
                await Task.Delay(50);
            Assert.True(met);
        }

        internal static Task Until(Func<bool> condition, int seconds = 5) => Until(() => Task.FromResult(condition()), seconds);

        /// <summary>Downtown Chicago, where the client's assets and POIs are.</summary>
        static ViewPort Chicago(double zoom) => new ViewPort(new Position(41.95, -87.75), new Position(41.80, -87.55), zoom);

        [Fact]
        public Task TheMapGetsEveryAssetAndPoiWithItsIconAndClustersThemWhenZoomedOut() => MainThread.Run(async () =>
        {
            using var container = await SignedIn();
            // The first load after sign-in, then the map's own steps.
            await container.Resolve<IAssetPoiService>().GetAllMapItems();
            var provider = container.Resolve<IMapDataProvider>();
            var published = new List<List<MapItemDetailDbo>>();
            using var subscription = provider.WhenAssetDataChanged().Subscribe(published.Add);

            Assert.True(await provider.ComputeMapItemsAsync(CancellationToken.None, Chicago(16), true, false));
            var street = Assert.Single(published);
            var stored = container.Resolve<IAssetRepository>().GetAssets().Select(a => a.ID).Concat(container.Resolve<IPoiRepository>().GetItems().Select(p => p.ID));
            Assert.Equal(stored.OrderBy(id => id), street.Select(i => i.ID).OrderBy(id => id));
            Assert.Equal(4, street.Count(i => i.MapItemType == (int)MapItemTypeDbo.Asset));
            Assert.Contains(street, i => i.Description == "Truck 12" && i.ImageInfo == "Image32?icon=truck_blue.png");
            // Each marker's icon came from the map service at the data center.
            Assert.All(street, i => Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, i.ImageStream.Take(4)));

            // Zoomed out, without POIs, the four assets are one cluster.
            Assert.True(await provider.ComputeMapItemsAsync(CancellationToken.None, Chicago(5), false, false));
            var cluster = Assert.Single(published.Last());
            Assert.Equal((-1, "Image?icon=bigcluster.png&text=4"), (cluster.MapItemType, cluster.ImageInfo));
            Assert.NotEmpty(cluster.ImageStream);

            // A newer map update cancels this one: it publishes nothing.
            Assert.False(await provider.ComputeMapItemsAsync(new CancellationToken(true), Chicago(16), true, false));
            Assert.Equal(2, published.Count);

            // The shapes come with their colours, whose keys in the reply are short names.
            var zone = Assert.Single(await container.Resolve<IAssetPoiWebRepository>().GetPolygonPoiMapItemList(), s => s.Description == "Downtown delivery zone");
            Assert.Equal((60, 30, 144, 255, 200), (zone.FillColor.a, zone.FillColor.r, zone.FillColor.g, zone.FillColor.b, zone.StrokeColor.a));
        });

        static readonly Guid Truck12 = new Guid("5131df61-3d91-55c9-a304-d4dedd2fb6f2");

        [Fact]
        public Task SearchFindsTheClientsAssetsPoisAndAddressesAndAPickedOneGoesToTheMap() => MainThread.Run(async () =>
        {
            var navigator = RecordedCalls.For<IViewModelNavigator>();
            using var container = await SignedIn(b => b.RegisterInstance(navigator).As<IViewModelNavigator>());
            await container.Resolve<IAssetPoiService>().GetAllMapItems();
            var picked = new List<SearchNavArgs>();
            using var subscription = container.Resolve<ICommonStateService>().WhenDidSelectedNavigationMapItem.Subscribe(picked.Add);
            var search = container.Resolve<SearchViewModel>();
            string[] Titles() => search.MenuItems.Select(i => i.TitleFormattedText?.ToString()).ToArray();

            search.Init(new CustomNavArgs());
            await Until(() => search.MenuItems.Count == 4);
            search.SearchBarText = "van";
            await Until(() => Titles().SequenceEqual(new[] { "Van 7" }));
            // Its icon came with it and is kept for the next search.
            var van = container.Resolve<IAssetRepository>().GetAsset(search.MenuItems[0].Id);
            Assert.NotEmpty(await container.Resolve<IImageCacheService>().GetImageData(van.ImageName, "SellaNiaAssetImages"));

            // As a user does, the tab first, then the text, each taken after the screen's
            // half-second pause.
            search.SelectedTab = SearchTabEnum.Pois;
            await Task.Delay(700);
            search.SearchBarText = "depot";
            await Until(() => Titles().SequenceEqual(new[] { "Northwind Depot" }));

            search.SelectedTab = SearchTabEnum.Locations;
            await Task.Delay(700);
            search.SearchBarText = "Madison Chicago";
            await Until(() => search.MenuItems.Count > 0);
            Assert.True(await search.OnItemSelected(search.MenuItems[0]));
            var address = Assert.Single(picked);
            Assert.Contains("Madison", address.Address);
            Assert.Equal(41.88, address.Latitude, 1);
            Assert.Contains(RecordedCalls.Of(navigator), c => c.Method == nameof(IViewModelNavigator.Pop));
        });

        [Fact]
        public Task AnAssetsDetailsComeWithItsSensorsAndUpdateItsStoredRecord() => MainThread.Run(async () =>
        {
            using var container = await SignedIn();
            await container.Resolve<IAssetPoiService>().GetAllMapItems();

            var truck = await container.Resolve<IAssetPoiService>().GetAssetDetail(Truck12);

            Assert.Equal("Truck 12", truck.Description);
            Assert.False(string.IsNullOrEmpty(truck.Street));
            var sensors = container.Resolve<ISensorRepository>().GetItemsForAssetId(Truck12).ToList();
            Assert.Contains(sensors, x => x.Description == "Cargo temperature" && x.SensorValue == 4.5f);
            await Until(() => container.Resolve<IAssetRepository>().GetAsset(Truck12).Street == truck.Street);
        });

        [Fact]
        public Task TheTripsListShowsTheDaysTripsAndEventsTheTotalsAddThemUpAndAReplayMarksItsNodes() => MainThread.Run(async () =>
        {
            using var container = await SignedIn();
            var trips = container.Resolve<TripsListViewModel>();
            trips.assetId = Truck12;

            await trips.LoadTrips();
            var rows = trips.MenuItems.SelectMany(day => day).ToList();
            Assert.Equal(4, rows.Count);
            Assert.Equal((2, 1), (trips.NumberOfSpeedings, trips.NumberOfHarshBreakings));
            Assert.All(rows, r => Assert.Contains("Chicago", r.TripStartText));

            var totals = container.Resolve<TripListTotalInfoViewModel>();
            totals.Init(new TotalTripInfoNavArgs { AssetId = Truck12, TripsStartDate = trips.TripsStartDate, TripsEndDate = trips.TripsEndDate });
            await Until(() => totals.NumberOfTripsValueText != null);
            Assert.Equal(("4", 2, 1), (totals.NumberOfTripsValueText, totals.NumberOfSpeedings, totals.NumberOfHarshBreakings));

            // The replay of the first trip: its start and end, the speeding, headings in between.
            var first = rows.OrderBy(r => r.TripStartTime).First();
            var replay = container.Resolve<TripReplayViewModel>();
            await replay.Init(new TripReplayNavArgs { TripId = first.Id, TripStartTime = first.TripStartTime, TripEndTime = first.TripEndTime });
            var icons = replay.SnapshotItemSource.Select(x => x.SnapshotIconName).ToList();
            Assert.Equal(11, icons.Count);
            Assert.Equal(("map287.png", "map288.png", "map295.png"), (icons.First(), icons.Last(), icons[3]));
            Assert.All(icons.Skip(1).Take(9).Where((_, i) => i != 2), icon => Assert.Contains(icon, new[] { "map016.png", "map144.png", "map145.png", "map146.png", "map147.png", "map148.png", "map149.png", "map150.png", "map151.png" }));
        });

        [Fact]
        public Task AMapTypeChosenOnTheMapIsSavedForTheUser() => MainThread.Run(async () =>
        {
            using var container = await SignedIn();
            var map = container.Resolve<TrackingMapViewModel>();
            var settings = container.Resolve<IUserSettings>();
            try
            {
                map.SelectMapCommand.Execute("HYBRID");
                Assert.Equal(Xamarin.Forms.GoogleMaps.MapType.Hybrid, map.MapType);
                // The next start reads it back from the server.
                await Until(async () =>
                {
                    settings.MapType = "ROADMAP";
                    await container.Resolve<IUserRepo>().GetAndSaveMapSettingsAsync();
                    return settings.MapType == "HYBRID";
                });
            }
            finally
            {
                map.SelectMapCommand.Execute("ROADMAP");
            }
        });

        [Fact]
        public Task ADriverAddedFromTheResourcesListIsAssignedToTheAsset() => MainThread.Run(async () =>
        {
            var navigator = RecordedCalls.For<IViewModelNavigator>();
            using var container = await SignedIn(b => b.RegisterInstance(navigator).As<IViewModelNavigator>());
            var trailer9 = new Guid("67c55f56-d7d0-51de-8053-4b1666baca65");
            var services = container.Resolve<ICoreServices>();
            var state = container.Resolve<ICommonStateService>();
            var dialogs = container.Resolve<AppDialogServices>();
            // The asset panel the list was opened from.
            var asset = new AssetViewModel(services, dialogs.AppSettings, trailer9, await services.AssetPoiService.GetAssetDetail(trailer9), null, state, dialogs);
            var assigned = new List<ResourceContactInfo>();
            using var subscription = state.WhenDidAssignNewResource.Subscribe(assigned.Add);
            var resources = container.Resolve<ResourcesListViewModel>();
            resources.Init(new ResourceListNavArgs { SelectedAsset = asset });
            await Until(() => resources.ResourcesList.Any(r => r.Description == "Maria Lopez"));

            var name = "Driver " + Guid.NewGuid().ToString("N").Substring(0, 8);
            ((RecordedUserDialogs)container.Resolve<IUserDialogs>()).AnswerNextPrompt(name);
            await await ((ReactiveCommand<Unit, Task>)resources.ShowAddNewResourceDialog).Execute();

            // The map hears of it, and the asset's panel shows the driver.
            await Until(() => assigned.Any(r => r?.Description == name) && asset.CurrentResourceContactInfo?.Description == name);
            Assert.Equal(name, (await services.AssetDetailWebRepository.GetAssetDetailByAssetId(trailer9)).ResourceDescription);
            Assert.Contains(RecordedCalls.Of(navigator), c => c.Method == nameof(IViewModelNavigator.Pop));
        });

        [Fact]
        public Task TheBreadcrumbTrailListsTheAssetsPositionsOfTheChosenHours() => MainThread.Run(async () =>
        {
            using var container = await SignedIn();
            var list = container.Resolve<BreadcrumbTrailListViewModel>();

            list.Init(new BreadcrumbTrailNavArgs { AssetId = Truck12 });
            await Until(() => list.ItemsSource.Count > 0 && !list.IsLoadingMessageVisible);
            var day = list.ItemsSource.ToList();
            Assert.Equal(day.Count, day.Select(i => i.SnapshotId).Distinct().Count());
            Assert.All(day, i => Assert.NotNull(i.StatusImage));
            Assert.Contains(day, i => i.ResourceText == "Maria Lopez" && i.AddressText.Contains("Chicago"));

            // The last three hours hold only the latest trip.
            ((RecordedUserDialogs)container.Resolve<IUserDialogs>()).AnswerNextActionSheet($"3 {list.Strings.HoursShort}");
            list.QuickHoursSelect();
            await Until(() => list.ItemsSource.Count > 0 && list.ItemsSource.Count < day.Count && !list.IsLoadingMessageVisible);
        });

        [Fact]
        public Task APoiAddedAtADroppedPinTakesItsAddressAndAFreeName() => MainThread.Run(async () =>
        {
            var navigator = RecordedCalls.For<IViewModelNavigator>();
            using var container = await SignedIn(b => b.RegisterInstance(navigator).As<IViewModelNavigator>());
            var added = new List<bool>();
            using var subscription = container.Resolve<ICommonStateService>().WhenDidAddNewPoi.Subscribe(added.Add);
            var form = container.Resolve<AddNewPoiViewModel>();

            form.Init(new NewPoiNavArgs { mapItem = new MapItemDbo { Description = "47 N State St, Chicago, IL 60602, United States", LastKnownLatitude = 41.8827, LastKnownLongitude = -87.6278 } });
            await Until(() => form.CityText == "Chicago");
            Assert.Equal(("USA", "Illinois", "47 N State St"), (form.CountryText, form.ProvinceStateText, form.StreetNumberNameText));

            form.PoiTitleText = "Northwind Depot";
            await Until(() => form.PoiTitleDescriptionError == form.Strings.PoiDescriptionErrorMsg);
            Assert.False(form.IsContinueEnabled);
            var name = "Dock " + Guid.NewGuid().ToString("N").Substring(0, 8);
            form.PoiTitleText = name;
            await Until(() => form.IsContinueEnabled);

            await await ((ReactiveCommand<Unit, Task>)form.ContinueCommand).Execute();
            await Until(() => added.SequenceEqual(new[] { true }));
            var stored = Assert.Single(container.Resolve<IPoiRepository>().GetItems(), p => p.Description == name);
            Assert.Equal(("Chicago", 41.8827), (stored.City, stored.Latitude));
            var listed = await container.Resolve<IAssetPoiService>().GetPoisForSearch(name);
            Assert.Equal(stored.ID, Assert.Single(listed.Data).ID);
        });

        [Fact]
        public Task ANewClientSignsUpWithItsAddressAndFirstDeviceOnAPhoneNobodySignedInOn() => MainThread.Run(async () =>
        {
            var navigator = RecordedCalls.For<IViewModelNavigator>();
            using var container = CoreModuleTests.Build(b => b.RegisterInstance(navigator).As<IViewModelNavigator>(), signIn: false);
            var email = "owner" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@maple.test";
            var account = container.Resolve<EnterAccountInfoViewModel>();
            (account.BusinessName, account.ContactName, account.Email, account.PhoneNumber) = ("Maple Movers", "Ada North", email, "+1 416 555 0100");
            (account.StreetNumberName, account.City, account.Country) = ("100 Queen St W", "Toronto", "Canada");
            (account.ProvinceState, account.PostalZipCode) = ("ON", "M5H 2N2");

            // The address is checked, then the barcode screen asks for the first device.
            await await ((ReactiveCommand<Unit, Task>)account.ContinueCommand).Execute();
            var newUser = Assert.IsType<AccountUser>(Assert.Single(RecordedCalls.Of(navigator), c => c.Method == "SetRoot<AddDeviceViewModel>").Args[0]);
            Assert.Equal(("CAN", email), (newUser.Country, newUser.Email));

            var device = container.Resolve<AddDeviceViewModel>();
            device.Init(newUser);
            // As its page does, which stops the camera when the screen is left.
            device.OnNavigatingAway += (sender, e) => { };
            device.DeviceId = "AT-500005";
            await await ((ReactiveCommand<Unit, Task>)device.AddCommand).Execute();
            Assert.Contains(RecordedCalls.Of(navigator), c => c.Method == "Push<AccountCreatedViewModel>");
            Assert.True(await container.Resolve<IProvisioningWebRepoImpl>().IsFcUser(email));
            Assert.False(await container.Resolve<IProvisioningWebRepoImpl>().IsDeviceValid("AT-500005"));
        });
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using SellaNia.Data.DataObjects;
using SellaNia.Models;
using SellaNia.Repositories;
using SellaNia.Services;
using SellaNia.Settings;
using SellaNia.StateServices;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.Services.Navigation;
using SellaNia.Themes;
using SellaNia.UI;
using SellaNia.UI.Controllers;
using SellaNia.UI.Pages;
using SellaNia.UI.Themes.ThemeColors;
using SellaNia.UI.Themes.ThemeConstants;
using SellaNia.UI.ValueConverters.Themes.ThemeConstants;
using SellaNia.UI.ValueConverters;
using SellaNia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using ZentaTro.SellaNia.API.Contracts;
using ZENLANIX.Auth.Settings;
using MapPlatform = Xamarin.Forms.Platform.Android.Platform;

namespace SellaNia.Tests
{
    /// <summary>
    /// 020's pages, navigator, converters and map control, in the container of CoreModuleTests
    /// (with UIModule and the themes as PlatformModule registers them), on the app's main thread,
    /// the application shown by an activity as MainActivity shows it.
    /// </summary>
    [Collection(TestDataDir.Collection)]
    public class UiTests
    {
        /// <summary>Each screen the view models navigate to, with the arguments they hand on.</summary>
        static readonly (Type ViewModel, object Args)[] Screens =
        {
            (typeof(SearchViewModel), new CustomNavArgs()),
            (typeof(AddNewPoiViewModel), new NewPoiNavArgs { mapItem = new MapItemDbo { Description = "10 W Madison St, Chicago", LastKnownLatitude = 41.88, LastKnownLongitude = -87.621941 } }),
            (typeof(TripsListViewModel), new TripListNavArgs { AssetId = Guid.NewGuid() }),
            (typeof(TripListTotalInfoViewModel), new TotalTripInfoNavArgs { AssetId = Guid.NewGuid(), TripsStartDate = DateTime.Today.AddDays(-7), TripsEndDate = DateTime.Today }),
            (typeof(TripReplayViewModel), new TripReplayNavArgs { TripId = Guid.NewGuid(), TripStartTime = DateTime.Today, TripEndTime = DateTime.Now, InitialLat = 41.88, InitialLng = -87.62 }),
            (typeof(BreadcrumbTrailListViewModel), new BreadcrumbTrailNavArgs { AssetId = Guid.NewGuid() }),
            (typeof(BreadcrumbTrailMapPlayViewModel), new BreadcrumbTrailNavArgs { AssetId = Guid.NewGuid(), TripStartTime = DateTime.Today, TripEndTime = DateTime.Now, InitialLat = 41.88, InitialLng = -87.62, Breadcrumbs = new List<BreadcrumbSnapshotDto>() }),
            (typeof(ResourcesListViewModel), null),  // its arguments hold the map's selected asset, given below
            (typeof(DashboardViewModel), null),
            (typeof(SettingsViewModel), null),
            (typeof(HelpViewModel), null),
            (typeof(AboutViewModel), null),
            (typeof(PrivacyPolicyViewModel), null),
            (typeof(DevicesListViewModel), null),
            (typeof(DeviceDetailsViewModel), new DeviceDetailsNavArgs { AssetTitle = "Truck 12", DeviceId = "AT-500001" }),
            (typeof(AddDeviceViewModel), null),
            (typeof(TutorialViewModel), false),
            (typeof(ConnectingDeviceViewModel), false),
            (typeof(DeviceConnectedViewModel), false),
            (typeof(EnterAccountInfoViewModel), null),
            (typeof(AccountCreatedViewModel), null),
        };

        [Fact]
        public Task EveryPageIsCreatedWithItsViewModelAndShown() => MainThread.Run(async () =>
        {
            var (container, navigator) = await Start();
            var detail = (NavigationPage)((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail;
            Assert.IsType<TrackingMapPage>(detail.RootPage);
            Assert.IsType<TrackingMapViewModel>(detail.RootPage.BindingContext);

            foreach (var (viewModel, screenArgs) in Screens)
            {
                var args = viewModel == typeof(ResourcesListViewModel)
                    ? new ResourceListNavArgs { SelectedAsset = new AssetViewModel(container.Resolve<ICoreServices>(), container.Resolve<IAppSettings>(), Guid.NewGuid(), new AssetDbo(), null, container.Resolve<ICommonStateService>(), container.Resolve<AppDialogServices>()) }
                    : screenArgs;
                await (Task)typeof(IViewModelNavigator).GetMethod(nameof(IViewModelNavigator.Push)).MakeGenericMethod(viewModel)
                    .Invoke(navigator, new[] { args, false });
                var page = detail.CurrentPage;
                Assert.Equal("SellaNia.UI.Pages." + viewModel.Name.Replace("ViewModel", "Page"), page.GetType().FullName);
                Assert.IsType(viewModel, page.BindingContext);
                // On screen: the page, or the tutorial carousel's current page.
                await Until(() => MapPlatform.PageOnScreen == page || MapPlatform.PageOnScreen?.Parent == page);
                await detail.PopAsync(false);
                await Until(() => MapPlatform.PageOnScreen == detail.RootPage);
            }
        });

        [Fact]
        public Task SetRootPushAndPopKeepEachMenuScreensStack() => MainThread.Run(async () =>
        {
            var (container, navigator) = await Start();
            var main = (MasterDetailPage)Xamarin.Forms.Application.Current.MainPage;
            Assert.IsType<MenuPage>(main.Master);
            Assert.Same(main, navigator.InitNavigation<TrackingMapViewModel>(new CustomNavArgs()));
            var mapStack = (NavigationPage)main.Detail;

            // A menu screen becomes the detail's root; pushes and pops stay on its stack.
            navigator.SetRoot<SettingsViewModel>();
            var settingsStack = (NavigationPage)main.Detail;
            Assert.IsType<SettingsPage>(settingsStack.RootPage);
            await navigator.Push<AboutViewModel>(null, false);
            await navigator.Push<PrivacyPolicyViewModel>(null, false);
            await navigator.Pop();
            Assert.Equal(new[] { typeof(SettingsPage), typeof(AboutPage) }, settingsStack.Navigation.NavigationStack.Select(p => p.GetType()));

            // Back to the map: its own stack, with the same page; the settings stack is kept and
            // comes back at its root.
            navigator.SetRoot<TrackingMapViewModel>();
            Assert.Same(mapStack, main.Detail);
            navigator.SetRoot<SettingsViewModel>();
            Assert.Same(settingsStack, main.Detail);
            await Until(() => settingsStack.Navigation.NavigationStack.Count == 1);

            // Adding a device: done on the connected screen goes back to the device list.
            await navigator.Push<DevicesListViewModel>(null, false);
            await navigator.Push<AddDeviceViewModel>(null, false);
            await navigator.Push<TutorialViewModel>(false, false);
            await navigator.Push<ConnectingDeviceViewModel>(false, false);
            await navigator.Push<DeviceConnectedViewModel>(false, false);
            var connected = Assert.IsType<DeviceConnectedPage>(settingsStack.CurrentPage);
            Find<Button>(connected, "doneButton").SendClicked();
            await Until(() => settingsStack.CurrentPage is DevicesListPage);
            Assert.Equal(new[] { typeof(SettingsPage), typeof(DevicesListPage) }, settingsStack.Navigation.NavigationStack.Select(p => p.GetType()));

            // A view model is handed only the arguments its Init takes.
            await Assert.ThrowsAsync<ArgumentException>(() => navigator.Push<DeviceDetailsViewModel>("AT-500001", false));
        });

        [Fact]
        public void StringNullOrEmptyBoolConverterShowsOnlyText()
        {
            var converter = new StringNullOrEmptyBoolConverter();
            Assert.Equal(new object[] { false, false, false, false, true },
                new object[] { null, 42, "", "  ", "Idle" }.Select(v => converter.Convert(v, typeof(bool), null, CultureInfo.InvariantCulture)));
        }

        [Fact]
        public Task MapMarkersFollowEachRefreshKeepingTheSelectedOne() => MainThread.Run(async () =>
        {
            var map = new FCGoogleMap();
            var images = new UnscaledImages();
            var truck = Marker(MapItemTypeDbo.Asset, 45.40, -75.70);
            var van = Marker(MapItemTypeDbo.Asset, 45.41, -75.71);
            var depot = Marker(MapItemTypeDbo.Poi, 45.42, -75.72);

            map.UpdateMarkers(new List<MapItemDetailDbo> { truck, van, depot }, images, Guid.Empty);
            Assert.Equal(3, map.Pins.Count);
            Assert.False(map.GetPin(depot.ID).IsVisible);
            Assert.True(map.GetPin(truck.ID).IsVisible);

            // The truck moved (a newer report): its pin moves; the van's report is not newer, so
            // its pin stays where it was; the POI never changes.
            var truckPin = map.GetPin(truck.ID);
            var movedTruck = Marker(MapItemTypeDbo.Asset, 45.50, -75.80, truck.ID, truck.LastUpdated.AddMinutes(1));
            var staleVan = Marker(MapItemTypeDbo.Asset, 45.60, -75.90, van.ID, van.LastUpdated);
            var movedDepot = Marker(MapItemTypeDbo.Poi, 45.60, -75.90, depot.ID, depot.LastUpdated.AddMinutes(1));
            map.UpdateMarkers(new List<MapItemDetailDbo> { movedTruck, staleVan, movedDepot }, images, Guid.Empty);
            Assert.Same(truckPin, map.GetPin(truck.ID));
            Assert.Equal((45.50, -75.80), (truckPin.Position.Latitude, truckPin.Position.Longitude));
            Assert.Equal(45.41, map.GetPin(van.ID).Position.Latitude);
            Assert.Equal(45.42, map.GetPin(depot.ID).Position.Latitude);

            // Items no longer reported go, except the selected one.
            map.UpdateMarkers(new List<MapItemDetailDbo> { movedTruck }, images, van.ID);
            Assert.Equal(new[] { truck.ID, van.ID }, map.GetPinsMarkerIDs().OrderBy(id => id == van.ID));
            await Task.CompletedTask;
        });

        [Fact]
        public Task TheThemeFollowsTheDomainOfTheLastSignIn() => MainThread.Run(async () =>
        {
            // Started with a stored session, the app opens the map in the theme of the domain the
            // user last signed in to.
            var container = CoreModuleTests.Build();
            container.Resolve<IDefaultSettings>().LastDomain = "taltario";
            var app = new App(container);
            Assert.IsType<MasterDetailPage>(app.MainPage);
            Assert.IsType<FCTaltarioConstTheme>(App.MainTheme.CurrentTheme);

            // The domains' themes, first match in this order; any other domain, or none, gets the brand's own.
            var apply = typeof(App).GetMethod("ApplyCustomerTheme", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var (domain, theme) in new[]
                     {
                         ("syrafen", typeof(DALDEDEXSyrafenConstTheme)), ("brirenix", typeof(BelreZoConstTheme)),
                         ("fleet.talvozo", typeof(BelreZoConstTheme)), ("alnenia", typeof(AlneniaConstTheme)),
                         ("taltario-syrafen", typeof(DALDEDEXSyrafenConstTheme)), ("sellania", typeof(SellaNiaConstTheme)),
                         ("", typeof(SellaNiaConstTheme)), (null, typeof(SellaNiaConstTheme))
                     })
            {
                apply.Invoke(app, new object[] { domain });
                Assert.IsType(theme, App.MainTheme.CurrentTheme);
            }
            await Task.CompletedTask;
        });

        /// <summary>
        /// The app as MainActivity shows it once signed in: a user signed in at the server
        /// stand-in with the permissions App stores after sign-in, and the navigator's menu and
        /// map as the main page, in an application an activity has loaded.
        /// </summary>
        static async Task<(IContainer, IViewModelNavigator)> Start()
        {
            var container = await DataJobsTests.SignedIn();
            var userId = container.Resolve<IUserSettings>().AppModel.ApplicationUserId;
            container.Resolve<IUserDetailRepository>().Save(UserDetailHelper.ToData(await container.Resolve<IUserWebRepo>().GetUserDetail(userId), userId));
            var application = new Xamarin.Forms.Application();
            App.MainTheme = container.Resolve<ITheme>();
            var navigator = container.Resolve<IViewModelNavigator>();
            application.MainPage = navigator.InitNavigation<TrackingMapViewModel>(new CustomNavArgs());
            new ShowingActivity().Show(application);
            return (container, navigator);
        }

        static MapItemDetailDbo Marker(MapItemTypeDbo type, double lat, double lng, Guid? id = null, DateTime? updated = null) => new MapItemDetailDbo
        {
            ID = id ?? Guid.NewGuid(),
            MapItemType = (int)type,
            LastKnownLatitude = lat,
            LastKnownLongitude = lng,
            LastUpdated = updated ?? DateTime.UtcNow.AddMinutes(-5),
            ImageStream = new byte[] { 1, 2, 3 }
        };

        static T Find<T>(Element element, string automationId) where T : VisualElement
            => element is T found && found.AutomationId == automationId ? found
               : ((IElementController)element).LogicalChildren.Select(child => Find<T>(child, automationId)).FirstOrDefault(x => x != null);

        static async Task Until(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "Timed out waiting for the screens.");
                await Task.Delay(20);
            }
        }

        sealed class ShowingActivity : FormsAppCompatActivity
        {
            public void Show(Xamarin.Forms.Application application) => LoadApplication(application);
        }

        /// <summary>The platform's image service as far as the map needs it: images kept at their size.</summary>
        sealed class UnscaledImages : ImageService
        {
            public byte[] ResizeTheImage(byte[] imageData, float width, float height) => imageData;
            public byte[] ResizeTheImage(string imagePath, float width, float height) => null;
            public byte[] ScaleTheImage(byte[] imageData, double widthScale = 1, double heightScale = 1, bool isNativeScale = false) => imageData;
            public byte[] ScaleTheImage(string imagePath, double widthScale = 1, double heightScale = 1, bool isNativeScale = false) => null;
            public Stream AddLabelToImage(byte[] imageData, string labelText) => new MemoryStream(imageData);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using SellaNia.Data.DataObjects;
using SellaNia.Models;
using SellaNia.Services.Navigation;
using SellaNia.UI;
using SellaNia.UI.Controllers;
using SellaNia.UI.Pages;
using SellaNia.UI.Themes.ThemeColors;
using SellaNia.UI.Themes.ThemeConstants;
using SellaNia.UI.ValueConverters.Themes.ThemeConstants;
using SellaNia.ViewModels;
using Xamarin.Forms;
using Xunit;
using ZentaTro.SellaNia.API.Contracts;
using MapPlatform = Xamarin.Forms.Platform.Android.Platform;

namespace SellaNia.Tests
{
    /// <summary>
    /// SellaNia.UI's pages, navigator, converters, map control and themes: in the started program where
    /// they are reached through it, on the app's main thread.
    /// </summary>
    [Collection(TestDataDir.Collection)]
    public class UiTests
    {
        /// <summary>
        /// The screens whose jobs' tests drive their view models alone, with the arguments the
        /// view models navigating to them hand on.
        /// </summary>
        static readonly (Type ViewModel, object Args)[] Screens =
        {
            (typeof(SearchViewModel), new CustomNavArgs()),
            (typeof(TripsListViewModel), new TripListNavArgs { AssetId = Guid.NewGuid() }),
            (typeof(TripListTotalInfoViewModel), new TotalTripInfoNavArgs { AssetId = Guid.NewGuid(), TripsStartDate = DateTime.Today.AddDays(-7), TripsEndDate = DateTime.Today }),
            (typeof(TripReplayViewModel), new TripReplayNavArgs { TripId = Guid.NewGuid(), TripStartTime = DateTime.Today, TripEndTime = DateTime.Now, InitialLat = 41.88, InitialLng = -87.62 }),
            (typeof(BreadcrumbTrailListViewModel), new BreadcrumbTrailNavArgs { AssetId = Guid.NewGuid() }),
            (typeof(BreadcrumbTrailMapPlayViewModel), new BreadcrumbTrailNavArgs { AssetId = Guid.NewGuid(), TripStartTime = DateTime.Today, TripEndTime = DateTime.Now, InitialLat = 41.88, InitialLng = -87.62, Breadcrumbs = new List<BreadcrumbSnapshotDto>() }),
        };

        [Fact]
        public Task EveryPageIsCreatedWithItsViewModelAndShown() => TheApp.Run(signIn: true, async () =>
        {
            await TheApp.Current<TrackingMapPage>();
            var navigator = TheApp.Container.Resolve<IViewModelNavigator>();
            var detail = (NavigationPage)((MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).Detail;
            Assert.IsType<TrackingMapPage>(detail.RootPage);
            Assert.IsType<TrackingMapViewModel>(detail.RootPage.BindingContext);

            foreach (var (viewModel, args) in Screens)
            {
                await (Task)typeof(IViewModelNavigator).GetMethod(nameof(IViewModelNavigator.Push)).MakeGenericMethod(viewModel)
                    .Invoke(navigator, new[] { args, false });
                var page = detail.CurrentPage;
                Assert.Equal("SellaNia.UI.Pages." + viewModel.Name.Replace("ViewModel", "Page"), page.GetType().FullName);
                Assert.IsType(viewModel, page.BindingContext);
                await MainThread.Until(() => MapPlatform.PageOnScreen == page);
                await detail.PopAsync(false);
                await MainThread.Until(() => MapPlatform.PageOnScreen == detail.RootPage);
            }
        });

        [Fact]
        public Task SetRootPushAndPopKeepEachMenuScreensStack() => TheApp.Run(signIn: true, async () =>
        {
            await TheApp.Current<TrackingMapPage>();
            var navigator = TheApp.Container.Resolve<IViewModelNavigator>();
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
            await MainThread.Until(() => settingsStack.Navigation.NavigationStack.Count == 1);

            // A view model is handed only the arguments its Init takes.
            await Assert.ThrowsAsync<ArgumentException>(() => navigator.Push<DeviceDetailsViewModel>("AT-500001", false));
        });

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
        public async Task TheThemeFollowsTheDomainOfTheLastSignIn()
        {
            await TheApp.Run(signIn: true, async () => { });
            await TheApp.Restart(stored: () => Acr.Settings.CrossSettings.Current.Bind<ZENLANIX.Auth.Settings.Impl.DefaultSettings>().LastDomain = "taltario", body: async () =>
            {
            // Started with a stored session, the app opens the map in the theme of the domain the
            // user last signed in to.
            await TheApp.Current<TrackingMapPage>();
            Assert.IsType<FCTaltarioConstTheme>(App.MainTheme.CurrentTheme);
            var app = (App)Xamarin.Forms.Application.Current;

            // The domains' themes, first match in this order; any other domain, or none, gets the brand's own.
            var apply = typeof(App).GetMethod("ApplyCustomerTheme", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var (domain, theme) in new[]
                     {
                         ("syrafen", typeof(DALDEDEXSyrafenConstTheme)), ("brirenix", typeof(BelreZoConstTheme)),
                         ("fleet.talvozo", typeof(BelreZoConstTheme)), ("alnenia", typeof(AlneniaConstTheme)),
                         ("taltario-syrafen", typeof(DALDEDEXSyrafenConstTheme)), ("sellania", typeof(SellaNiaConstTheme)),
                         ("", typeof(SellaNiaConstTheme))
                     })
            {
                apply.Invoke(app, new object[] { domain });
                Assert.IsType(theme, App.MainTheme.CurrentTheme);
            }
            });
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

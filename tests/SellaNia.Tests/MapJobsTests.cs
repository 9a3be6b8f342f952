/*
 * Exercises the live tracking map after TheApp.Run signs in the default user. Every test starts
 * from TheMap, which waits for the tracking page and its four asset pins. PinOf waits for a pin by
 * description, and Item reads the MapItemDetailDbo each pin carries in its Tag. Tests act through
 * the map's simulated events (pin clicks, long clicks, camera moves, polygon taps) and the view
 * model's commands. They then poll with MainThread.Until, since selections, address lookups and
 * server round trips finish asynchronously, and check the view model, the map's pins and shapes,
 * the local repositories and the server's web repositories.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Plugin.Messaging;
using SellaNia.Data.DataObjects;
using SellaNia.Models;
using SellaNia.Repositories;
using SellaNia.Services.MapData;
using SellaNia.StateServices;
using SellaNia.UI.Controllers;
using SellaNia.UI.Pages;
using SellaNia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace SellaNia.Tests
{
    /// <summary>
    /// The live map of the started program, once Omar of Northwind signed in: his client's assets
    /// and POIs are around downtown Chicago.
    /// </summary>
    [Collection(TestDataDir.Collection)]
    public class MapJobsTests
    {
        /// <summary>The map page as Omar's sign-in leaves it, over his client's assets, once their markers are there.</summary>
        internal static async Task<(TrackingMapViewModel, FCGoogleMap)> TheMap()
        {
            var page = await TheApp.Current<TrackingMapPage>();
            var map = page.FindByName<FCGoogleMap>("FCMapInstance");
            // Only asset pins are counted, since POI pins may still be arriving when the map is
            // handed on.
            await MainThread.Until(() => map.Pins.Count(p => Item(p).MapItemType == (int)MapItemTypeDbo.Asset) == 4, "the client's four assets on the map");
            return ((TrackingMapViewModel)page.BindingContext, map);
        }

        /// <summary>The user moves the map over downtown Chicago, at the zoom.</summary>
        static Task MoveOverChicago(FCGoogleMap map, double zoom) =>
            map.MoveCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(41.88, -87.635), zoom)));

        /// <summary>
        /// This relies on every pin, clusters included, carrying a MapItemDetailDbo in its Tag.
        /// </summary>
        static MapItemDetailDbo Item(Pin pin) => (MapItemDetailDbo)pin.Tag;

        /// <summary>The item's marker, once the map shows it.</summary>
        internal static async Task<Pin> PinOf(FCGoogleMap map, string description)
        {
            await MainThread.Until(() => map.Pins.Any(p => Item(p).Description == description), description + "'s marker");
            // Single throws if two pins share the description.
            return map.Pins.Single(p => Item(p).Description == description);
        }

        [Fact]
        public Task TheMapShowsEachAssetAndPoiWithItsIconAndClustersThemZoomedOut() => TheApp.Run(signIn: true, async () =>
        {
            var (_, map) = await TheMap();
            // At zoom 13 the items are drawn one by one rather than clustered.
            await MoveOverChicago(map, 13);
            // The query is deferred, so each Count call below reads both repositories again,
            // including on every poll.
            var stored = TheApp.Container.Resolve<IAssetRepository>().GetAssets().Select(a => a.ID).Concat(TheApp.Container.Resolve<IPoiRepository>().GetItems().Select(p => p.ID));
            await MainThread.Until(() => map.Pins.Count == stored.Count(), "a marker for each asset and POI");
            // IDs are compared sorted, so pin order does not matter, but a missing, extra or
            // repeated item fails.
            Assert.Equal(stored.OrderBy(id => id), map.Pins.Select(p => Item(p).ID).OrderBy(id => id));
            // Each one shows, the POIs too: Omar has POIs on.
            Assert.All(map.Pins, p => Assert.True(p.IsVisible, Item(p).Description));
            Assert.Equal(4, map.Pins.Count(p => Item(p).MapItemType == (int)MapItemTypeDbo.Asset));
            // ImageInfo holds the icon request as a query string naming the image file.
            Assert.Equal("Image32?icon=truck_blue.png", Item(await PinOf(map, "Truck 12")).ImageInfo);
            // Each marker's icon came from the map service at the data center.
            Assert.All(map.Pins, p => Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, Item(p).ImageStream.Take(4)));

            // Zoomed out, the items are one cluster, its icon drawn with their number.
            await MoveOverChicago(map, 5);
            // At zoom 5 every item merges into a single pin.
            await MainThread.Until(() => map.Pins.Count == 1, "one cluster");
            var cluster = Item(map.Pins[0]);
            // A cluster is marked by MapItemType -1, and its icon's text parameter is the number
            // of items; for example, 4 assets and 3 POIs would give text=7.
            Assert.Equal((-1, $"Image?icon=bigcluster.png&text={stored.Count()}"), (cluster.MapItemType, cluster.ImageInfo));
            Assert.NotEmpty(cluster.ImageStream);

            // A newer map update cancels an older one: it publishes nothing.
            var published = 0;
            // The token is cancelled before the call, so ComputeMapItemsAsync returns false and
            // the subscription, disposed right after, must have counted nothing.
            using (TheApp.Container.Resolve<IMapDataProvider>().WhenAssetDataChanged().Subscribe(_ => published++))
                Assert.False(await TheApp.Container.Resolve<IMapDataProvider>().ComputeMapItemsAsync(new CancellationToken(true), map.CurrentViewPort, true, false));
            Assert.Equal(0, published);

            // The shapes come with their colours, whose keys in the reply are short names.
            var zone = Assert.Single(await TheApp.Container.Resolve<IAssetPoiWebRepository>().GetPolygonPoiMapItemList(), s => s.Description == "Downtown delivery zone");
            // One tuple compares the fill's alpha, red, green and blue and the stroke's alpha.
            Assert.Equal((60, 30, 144, 255, 200), (zone.FillColor.a, zone.FillColor.r, zone.FillColor.g, zone.FillColor.b, zone.StrokeColor.a));
        });

        [Fact]
        public Task ATappedAssetShowsItsDetailsAndSensorsAndUpdatesItsStoredRecord() => TheApp.Run(signIn: true, async () =>
        {
            var (tracking, map) = await TheMap();
            map.SendPinClicked(await PinOf(map, "Truck 12"));

            // The panel title and the sensor list fill separately, so both are waited for.
            await MainThread.Until(() => tracking.SelectedAssetViewModel?.Sensors?.Count > 0 && tracking.SelectedMarkerPanelTitle == "Truck 12", "the asset's details");
            var truck = tracking.SelectedAssetViewModel.CurrentAssetDetail;
            Assert.Equal("Maria Lopez", tracking.SelectedAssetViewModel.CurrentResourceContactInfo.Description);
            Assert.False(string.IsNullOrEmpty(truck.Street));
            // The exact comparison with 4.5f works because 4.5 is exactly representable as a
            // float.
            Assert.Contains(tracking.SelectedAssetViewModel.Sensors, x => x.Description == "Cargo temperature" && x.SensorValue == 4.5f);
            // The local asset record takes the street from the loaded details a little later, so
            // the repository is polled.
            await MainThread.Until(() => TheApp.Container.Resolve<IAssetRepository>().GetAsset(truck.ID).Street == truck.Street, "the stored asset");
        });

        [Fact]
        public Task ADriverCreatedFromAnAssetsPanelIsAssignedToItAndThenRemoved() => TheApp.Run(signIn: true, async () =>
        {
            var (tracking, map) = await TheMap();
            map.SendPinClicked(await PinOf(map, "Trailer 9"));
            await MainThread.Until(() => tracking.SelectedAssetViewModel?.CurrentAssetDetail?.Description == "Trailer 9", "the asset's details");
            var trailer = tracking.SelectedAssetViewModel;
            // The trailer starts without a driver, so the assign command opens the driver list
            // instead of a confirm.
            Assert.Null(trailer.CurrentResourceContactInfo);

            // With no driver, the button opens the client's drivers, where a new one is added.
            tracking.AssignResourcesPageCommand.Execute(null);
            var drivers = (ResourcesListViewModel)(await TheApp.Current<ResourcesListPage>()).BindingContext;
            // The list must be loaded before the add command, or the new driver could be compared
            // with an empty list.
            await MainThread.Until(() => drivers.ResourcesList.Any(r => r.Description == "Maria Lopez"), "the drivers");
            // Eight hex digits of a GUID in N format give each run a new driver name on the shared
            // server.
            var name = "Driver " + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The prompt's answer is queued before the command that shows it.
            TheApp.Dialogs.AnswerNextPrompt(name);
            drivers.ShowAddNewResourceDialog.Execute(null);

            // Once the driver is added, the app returns to the map and assigns the driver to the
            // selected asset.
            await TheApp.Current<TrackingMapPage>();
            await MainThread.Until(() => trailer.CurrentResourceContactInfo?.Description == name, "the new driver on the asset's panel");
            var server = TheApp.Container.Resolve<IAssetPoiDetailWebRepo>();
            // The server's asset detail must name the new driver, not only the panel.
            Assert.Equal(name, (await server.GetAssetDetailByAssetId(trailer.AssetId)).ResourceDescription);

            tracking.RemoveResourcesPageCommand.Execute(null);
            await MainThread.Until(() => tracking.SelectedAssetViewModel?.CurrentResourceContactInfo == null, "the driver to be removed");
            Assert.True(string.IsNullOrEmpty((await server.GetAssetDetailByAssetId(trailer.AssetId)).ResourceDescription));
        });

        [Fact]
        public Task TheDriverOfAMovingAssetIsRemovedOnceTheUserAgrees() => TheApp.Run(signIn: true, async () =>
        {
            var (tracking, map) = await TheMap();
            map.SendPinClicked(await PinOf(map, "Van 7"));
            // The van's assigned driver must be loaded before the removal is tried.
            await MainThread.Until(() => tracking.SelectedAssetViewModel?.CurrentResourceContactInfo?.Description == "Kofi Mensah", "the asset's driver");
            var van = tracking.SelectedAssetViewModel.AssetId;
            var seen = TheApp.Dialogs.Shown.Count;

            TheApp.Dialogs.AnswerNextConfirm(true);
            tracking.RemoveResourcesPageCommand.Execute(null);
            await MainThread.Until(() => tracking.SelectedAssetViewModel?.CurrentResourceContactInfo == null, "the driver to be removed");
            // A Confirm dialog naming the driver must have appeared after seen.
            Assert.Contains(TheApp.Dialogs.Shown.Skip(seen), d => d.Kind == "Confirm" && d.Message.Contains("Kofi Mensah"));
            Assert.True(string.IsNullOrEmpty((await TheApp.Container.Resolve<IAssetPoiDetailWebRepo>().GetAssetDetailByAssetId(van)).ResourceDescription));
        });

        [Fact]
        public Task TheDriverOfATappedAssetIsCalledTextedAndMailed() => TheApp.Run(signIn: true, async () =>
        {
            var (tracking, map) = await TheMap();
            map.SendPinClicked(await PinOf(map, "Truck 12"));
            await MainThread.Until(() => tracking.SelectedAssetViewModel?.CurrentResourceContactInfo != null, "the asset's driver");
            var asset = tracking.SelectedAssetViewModel;
            // The messaging plugin's current implementation records each call, dial or mail in
            // Sent.
            var messaging = (MessagingImplementation)CrossMessaging.Current;
            var sent = messaging.Sent.Count;

            asset.PhoneCommand.Execute(null);
            asset.TextCommand.Execute(null);
            asset.EmailCommand.Execute(null);

            // The three commands give three records: the call and the text go to the driver's
            // phone number, the mail to the driver's address.
            await MainThread.Until(() => messaging.Sent.Count == sent + 3, "the dialer, the messenger and the mail");
            Assert.Equal(new[] { "+1 312 555 0141", "+1 312 555 0141", "maria.lopez@northwind.test" },
                messaging.Sent.Skip(sent).Select(x => x.To));
        });

        [Fact]
        public Task ATappedPoiShowsItsAddressAndItsBuffer() => TheApp.Run(signIn: true, async () =>
        {
            var (tracking, map) = await TheMap();
            map.SendPinClicked(await PinOf(map, "Northwind Depot"));

            // Its details in the panel, its buffer drawn around it.
            await MainThread.Until(() => tracking.SelectedMarkerPanelTitle == "Northwind Depot" && map.Circles.Count == 1, "the POI's details and buffer");
            Assert.Equal("10 W Madison St", tracking.AddressShortText);
        });

        [Fact]
        public Task ATappedShapeShowsItsDetails() => TheApp.Run(signIn: true, async () =>
        {
            var (tracking, map) = await TheMap();
            Polygon zone = null;
            // The assignment inside the predicate keeps the polygon found on the successful poll.
            await MainThread.Until(() => (zone = map.Polygons.FirstOrDefault(p => ((PolygonMapItemDbo)p.Tag).Description == "Downtown delivery zone")) != null, "the zone's shape");
            zone.SendTap();

            await MainThread.Until(() => tracking.SelectedMarkerPanelTitle == "Downtown delivery zone", "the zone's details");
            Assert.False(string.IsNullOrEmpty(tracking.AddressShortText));

            // A changed shape of two parts is redrawn with no part of the old one left.
            var old = (PolygonMapItemDbo)zone.Tag;
            // Both versions share one fixed ID, so they count as the same shape, and copy the
            // zone's colours and thickness.
            PolygonMapItemDbo Yards(string geodata) => new PolygonMapItemDbo { ID = new Guid("0d3c9a44-5e1f-4b8e-9a61-2f7b3c8d1e05"), Description = "Two yards", Geodata = geodata, FillColor = old.FillColor, StrokeColor = old.StrokeColor, Thickness = old.Thickness };
            // A MULTIPOLYGON with two parts is drawn as two polygons tagged with the same object,
            // as the next assert checks.
            var before = Yards("MULTIPOLYGON (((-87.63 41.87, -87.62 41.87, -87.62 41.88, -87.63 41.87)), ((-87.61 41.87, -87.60 41.87, -87.60 41.88, -87.61 41.87)))");
            var after = Yards("POLYGON ((-87.64 41.86, -87.63 41.86, -87.63 41.87, -87.64 41.86))");
            map.AddShape(before);
            Assert.Equal(2, map.Polygons.Count(p => p.Tag == before));
            // The update must remove both old polygons and leave one, tagged with the new object.
            map.UpdateShape(before, after);
            Assert.Same(after, Assert.Single(map.Polygons, p => ((PolygonMapItemDbo)p.Tag).ID == before.ID).Tag);
        });

        [Fact]
        public Task ATappedClusterListsItsAssetsAndATappedOneIsSelectedOnTheMap() => TheApp.Run(signIn: true, async () =>
        {
            var (tracking, map) = await TheMap();
            await MoveOverChicago(map, 5);
            await MainThread.Until(() => map.Pins.Count == 1, "one cluster");
            // At this zoom the single pin is the cluster.
            map.SendPinClicked(map.Pins.Single());

            await MainThread.Until(() => tracking.SelectedClusterViewModel?.ClusterItemList.Count > 0, "the cluster's list");
            var cluster = tracking.SelectedClusterViewModel;
            // AssetCount must be 4 even though the cluster also holds the POIs.
            Assert.Equal(4, cluster.AssetCount);
            var truck = cluster.ClusterItemList.Single(i => i.TitleFormattedText?.ToString() == "Truck 12");
            // OnClusterItemSelected is awaited directly, then the panel title confirms the
            // selection.
            await tracking.OnClusterItemSelected(truck);
            await MainThread.Until(() => tracking.SelectedMarkerPanelTitle == "Truck 12", "the asset to be selected");
        });

        [Fact]
        public Task APinDroppedOnTheMapShowsTheAddressThereAndOpensTheNewPoiForm() => TheApp.Run(signIn: true, async () =>
        {
            var (tracking, map) = await TheMap();
            // The coordinates are the same ones the search below uses.
            map.SendMapLongClicked(new Position(41.887093, -87.640399));

            await MainThread.Until(() => tracking.DroppedLocationPinViewModel?.Address != null, "the dropped pin's address");
            Assert.Contains("47 N State St", tracking.DroppedLocationPinViewModel.Address);
            // The same address picked in a search, with this pin still selected, gets a new pin.
            var dropped = tracking.DroppedLocationPinViewModel;
            // A search result at the same coordinates and address is raised while the dropped pin
            // is still selected.
            TheApp.Container.Resolve<ICommonStateService>().OnDidSelectedNavigationMapItem(new SearchNavArgs { Latitude = 41.887093, Longitude = -87.640399, Address = dropped.Address });
            // Reference inequality proves a new pin view model was made, with the same address.
            await MainThread.Until(() => tracking.DroppedLocationPinViewModel != dropped && tracking.DroppedLocationPinViewModel?.Address == dropped.Address, "the searched address's pin");
            tracking.NavigateToAddNewPoiCommand.Execute(null);
            var form = (AddNewPoiViewModel)(await TheApp.Current<AddNewPoiPage>()).BindingContext;
            // The new-POI form is filled from the dropped pin's address.
            await MainThread.Until(() => form.StreetNumberNameText == "47 N State St", "the form's address");
        });
    }
}

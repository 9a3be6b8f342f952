/*
 * Exercises the repositories in two ways. The local asset and POI stores are written, then read
 * back through a fresh instance, as a later start would. Two web repositories run against the
 * server: one is built from a signed-in container, the other on a Refit client made by hand with
 * tokens from the auth API. The asset repository's saves are polled for with MainThread.Until,
 * while the POI repository is read back at once. Cancellation is tested by starting a request,
 * cancelling the repository's HTTP requests and awaiting the result. This is retried up to five
 * times, because an answer can arrive before the cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Autofac;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Refit;
using SellaNia.Data;
using SellaNia.Data.DataObjects;
using SellaNia.Data.Providers;
using SellaNia.Repositories;
using SellaNia.Repositories.Impl;
using SellaNia.Services.Navigation;
using SellaNia.Settings;
using SellaNia.Utils.Constants;
using SellaNia.Utils.LoggerBase;
using SellaNia.Utils.RequestsCommon;
using Xunit;
using ZENLANIX.Auth.Api.Client;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;

namespace SellaNia.Tests
{
    [Collection(TestDataDir.Collection)]
    public class RepositoriesTests
    {
        /// <summary>The session's HTTP client, as the app's online session hands it to the repositories.</summary>
        sealed class Session : IOnlineSession
        {
            /// <summary>
            /// Settable so the breadcrumb test can hand the repository the very HttpClient that its
            /// Refit api sends through.
            /// </summary>
            public HttpClient SellaNiaApiHttpClient { get; set; }
        }

        [Fact]
        public async Task TheMapsAssetsAreKeptLocallyAndUpdatedByTheListAndTheDetails()
        {
            // Sets SELLANIA_DATA_DIR before the repository is built, so its storage lands in this
            // run's temp folder.
            TestDataDir.Ensure();
            var repository = new AssetRepository(new LocalSettings(), new AppLoggerProxy());
            AssetDbo Asset(Guid id, string description, double latitude) =>
                new AssetDbo { ID = id, Description = description, LastKnownLatitude = latitude, LastKnownLongitude = -73.6, Status = AssetStatusEnum.Online };
            var truck = Guid.NewGuid();
            var van = Guid.NewGuid();
            var car = Guid.NewGuid();

            repository.InitializeAssets(new List<AssetDbo> { Asset(truck, "Truck 12", 45.1), Asset(van, "Van 3", 45.2) });
            // Sorted so the check does not depend on the order the store returns.
            Assert.Equal(new[] { "Truck 12", "Van 3" }, repository.GetAssets().Select(a => a.Description).OrderBy(d => d));
            Assert.True(repository.Exists(van));
            Assert.False(repository.Exists(car));

            // A newer map list updates the assets it holds and adds new ones; the others stay.
            repository.SaveAll(new List<AssetDbo> { Asset(truck, "Truck 12", 46.5), Asset(car, "Car 1", 44.0) });
            await MainThread.Until(() => repository.Exists(car) && repository.GetAsset(truck).LastKnownLatitude == 46.5);
            // Two initial assets plus the car gives three: the van is kept although the newer list
            // left it out.
            Assert.Equal(3, repository.GetAssets().Count());

            // The details fetched for a selected asset update its stored record.
            var details = Asset(van, "Van 3", 45.3);
            details.Status = AssetStatusEnum.Parked;
            details.Street = "1 Main St";
            details.Odometer = 84210;
            repository.SaveOrUpdate(details);
            await MainThread.Until(() => repository.GetAsset(van).Street == "1 Main St");
            var stored = repository.GetAsset(van);
            // .Value because LastKnownLatitude is nullable, as the == 46.5 check above also shows.
            Assert.Equal((AssetStatusEnum.Parked, 84210L, 45.3), (stored.Status, stored.Odometer, stored.LastKnownLatitude.Value));

            // What was stored is there for the next start.
            var restarted = new AssetRepository(new LocalSettings(), new AppLoggerProxy());
            // A new instance with no list given reads back what the first instance stored.
            Assert.Equal("1 Main St", restarted.GetAsset(van).Street);

            // Unlike SaveAll, initializing with an empty list leaves nothing stored.
            restarted.InitializeAssets(new List<AssetDbo>());
            Assert.Empty(restarted.GetAssets());
        }

        [Fact]
        public void ThePoisAreKeptLocallyAndFollowTheMapsList()
        {
            TestDataDir.Ensure();
            var repository = new PoiRepository();
            // A fixed UTC time keeps the newer-or-not checks exact: monday plus one hour is newer,
            // monday itself is not.
            var monday = new DateTime(2024, 5, 6, 10, 0, 0, DateTimeKind.Utc);
            PoiDbo Poi(Guid id, string description, DateTime updated) =>
                new PoiDbo { ID = id, TypeId = Guid.NewGuid(), Description = description, LastUpdatedServer = updated, Latitude = 41.88, Longitude = -87.62 };
            Guid depot = Guid.NewGuid(), office = Guid.NewGuid(), yard = Guid.NewGuid(), garden = Guid.NewGuid();
            repository.InitializePois(new List<PoiDbo> { Poi(depot, "Depot", monday), Poi(office, "Office", monday), Poi(yard, "Yard", monday) });

            // The map's list: a newer copy replaces the stored one, one no newer does not, a new
            // POI is added and one no longer listed is removed.
            repository.SaveAll(new[] { Poi(depot, "Depot (moved)", monday.AddHours(1)), Poi(office, "Office 2", monday), Poi(garden, "Garden", monday) });
            // "Office" keeps its old description because the copy carries the same timestamp. Yard
            // is gone because the list left it out, and Garden is added.
            Assert.Equal(new[] { "Depot (moved)", "Garden", "Office" }, repository.GetItems().Select(p => p.Description).OrderBy(d => d));
            Assert.Equal(monday.AddHours(1), repository.GetPoi(depot).LastUpdatedServer);
            Assert.False(repository.Exists(yard));

            // A POI's details update it only when it is stored; adding one stores it.
            repository.Update(Poi(yard, "Yard", monday));
            // Update alone does not add a POI that is not stored.
            Assert.False(repository.Exists(yard));
            repository.SaveOrUpdate(Poi(yard, "Yard", monday));
            // Update replaces Garden's stored copy even with an unchanged timestamp, which SaveAll
            // would not do.
            repository.Update(Poi(garden, "Garden Center", monday));

            // What was stored is there for the next start.
            var restarted = new PoiRepository();
            Assert.Equal(new[] { "Depot (moved)", "Garden Center", "Office", "Yard" }, restarted.GetItems().Select(p => p.Description).OrderBy(d => d));
        }

        [Fact]
        public Task AWebRepositoryAsksNothingOfflineShowsTheServersRefusalAndMarksASupersededSearch() => MainThread.Run(async () =>
        {
            using var container = await TheApp.SignedIn();
            var alerts = RecordedCalls.For<IUIAlertService>();
            var provider = container.Resolve<HttpClientProvider>();
            var settings = container.Resolve<IAppSettings>();
            // Uses the container's network, so its requests go out. The second repository gets a
            // recorded INetwork whose calls return defaults.
            var resources = new ResourceWebRepo(settings, provider, alerts, container.Resolve<INetwork>());
            // The empty stand-in's network is never connected.
            var offline = new ResourceWebRepo(settings, provider, alerts, RecordedCalls.For<INetwork>());

            Assert.NotEmpty((await resources.GetResourcesAsync("")).Data);
            var none = await offline.GetResourcesAsync("");
            // Offline, the answer is an empty list not marked as cancelled, so it is distinct from
            // a superseded search.
            Assert.Equal((0, false), (none.Data.Count, none.IsCanceled));

            // A resource the server refuses comes back as nothing, and the server's message is shown.
            Assert.Null(await resources.SetResourceContactInfo(new ResourceContactInfo { Description = " " }));
            // The alert can come after the call returns, hence the polling.
            await MainThread.Until(() => RecordedCalls.Of(alerts).Count > 0);
            var alert = Assert.Single(RecordedCalls.Of(alerts));
            Assert.Equal(("ShowPersonalizedAlert", "DescriptionRequired", false), (alert.Method, alert.Args[0], alert.Args[1]));

            // A search superseded by a newer one is marked cancelled, so its empty list is not
            // shown (unless it was answered before the cancel came: then it holds its answer).
            var superseded = default(RequestResultList<ResourceContactInfo>);
            // Each attempt must either be cancelled or hold the one match for "Maria". The loop
            // stops at the first cancelled result or after five tries.
            for (var attempt = 0; attempt < 5 && superseded?.IsCanceled != true; attempt++)
            {
                var search = resources.GetResourcesAsync("Maria");
                resources.CancelSellaNiaHttpClientRequest();
                superseded = await search;
                Assert.True(superseded.IsCanceled || superseded.Data.Count == 1);
            }
            // Fails only if every one of the five attempts was answered before its cancel.
            Assert.True(superseded.IsCanceled);
        });

        [Fact]
        public async Task BreadcrumbsComeInPagesAndAChangedFilterCancelsTheRequestInProgress()
        {
            var dataCenter = TheApp.Server + "/na";
            var auth = new AuthClient(dataCenter);
            var user = await auth.Authenticate(TheApp.Email, TheApp.Password);
            var app = await auth.GetApplicationToken(user.UserId, AppConstants.SellaNiaAppId, "10021", user.Email, user.AuthenticationCode);
            var client = new HttpClient { BaseAddress = new Uri(dataCenter + "/SellaNia/v19") };
            client.DefaultRequestHeaders.Add("AppToken", app.ApplicationToken);
            client.DefaultRequestHeaders.Add("GlobalToken", app.GlobalToken);
            var api = RestService.For<ISellaNiaApi>(client);
            var repository = new BreadcrumbTrailWebRepo(api, new AppLoggerProxy(), new Session { SellaNiaApiHttpClient = client });

            var assets = JsonConvert.DeserializeObject<List<AssetDto>>(await (await api.GetAllMapAssetListAsync()).Content.ReadAsStringAsync());
            var end = DateTime.Now;
            var start = end.AddDays(-7);
            var assetId = Guid.Empty;
            var first = default(ZentaTro.SellaNia.API.Contracts.BreadcrumbSnapshotDto[]);
            foreach (var asset in assets)
            {
                var page = await repository.GetAllBreadcrumSnapshotsAsync(asset.AssetId, start, end, 5, 0);
                // Looks for an asset with a full first page and more snapshots beyond it, so that
                // page index 1 cannot be empty.
                if (page.Data.Count == 5 && page.EleCount > 5)
                {
                    assetId = asset.AssetId;
                    first = page.Data.ToArray();
                    break;
                }
            }
            Assert.NotEqual(Guid.Empty, assetId);

            var second = await repository.GetAllBreadcrumSnapshotsAsync(assetId, start, end, 5, 1);
            Assert.NotEmpty(second.Data);
            Assert.Empty(second.Data.Select(s => s.SnapshotID).Intersect(first.Select(s => s.SnapshotID)));
            // Pages run newest first: the first page's last snapshot is not older than the second
            // page's first.
            Assert.True(first.Last().LocalTimestamp >= second.Data.First().LocalTimestamp);

            // Refit hands the cancellation on inside its request exception. (A page answered
            // before the cancel came is asked again.)
            var cancelled = default(Exception);
            // Stops at the first exception. A page answered before the cancel throws nothing, so
            // the loop asks again.
            for (var attempt = 0; attempt < 5 && cancelled == null; attempt++)
            {
                var pending = repository.GetAllBreadcrumSnapshotsAsync(assetId, start, end, 5, 0);
                repository.CancelSellaNiaHttpClientRequest();
                try { await pending; } catch (Exception e) { cancelled = e; }
            }
            // Accepts the cancellation either thrown directly or as the inner exception. If no
            // attempt threw, both sides are null and the assertion fails.
            Assert.IsAssignableFrom<OperationCanceledException>(cancelled as OperationCanceledException ?? cancelled?.InnerException);
        }
    }
}

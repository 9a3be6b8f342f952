using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using SellaNia.Data.DataObjects;
using SellaNia.Identity;
using SellaNia.Maps;
using SellaNia.Repositories;
using SellaNia.Services;
using SellaNia.Services.MapData;
using SellaNia.Utils.Constants;
using Xunit;
using ZENLANIX;
using ZENLANIX.Auth.Api.Client;
using ZENLANIX.Auth.Settings;

namespace SellaNia.Tests
{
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
        internal static async Task<IContainer> SignedIn()
        {
            var container = CoreModuleTests.Build();
            var auth = new AuthClient(container.Resolve<IDefaultSettings>().ActiveDataCenter.Value.Value);
            var user = await auth.Authenticate("omar@northwind.test", "Omar2024!");
            var app = await auth.GetApplicationToken(user.UserId, AppConstants.SellaNiaAppId, "10021", user.Email, user.AuthenticationCode);
            container.Resolve<IUser>().SignIn(user.Email, app, new SellaNia.Settings.AuthenticationModel
            {
                UserId = user.UserId, Email = user.Email, FirstName = user.FirstName, LastName = user.LastName, AuthenticationCode = user.AuthenticationCode
            }, false);
            return container;
        }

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
            Assert.Equal((4, 4), (street.Count(i => i.MapItemType == (int)MapItemTypeDbo.Asset), street.Count(i => i.MapItemType == (int)MapItemTypeDbo.Poi)));
            Assert.Contains(street, i => i.Description == "Truck 12" && i.ImageInfo == "Image32?icon=truck_blue.png");
            // Each marker's icon came from the map service at the data center.
            Assert.All(street, i => Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, i.ImageStream.Take(4)));

            // Zoomed out to the whole region the eight are one cluster; without POIs, the four assets.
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
    }
}

/*
 * Fetches patch-map tile images from the authenticated API and tags each request with an app
 * version string that is chosen once per platform at construction.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Refit;
using System.Reactive.Linq;
using SellaNia.Repositories;
using SellaNia.Services;
using SellaNia.Services.Navigation;
using Plugin.DeviceInfo;
using Xamarin.Forms;

namespace SellaNia.Repositories.Impl
{
    public class PatchMapsWebRepo : BaseWebRepository, IPatchMapsWebRepo
    {
        private string version;
        public PatchMapsWebRepo(HttpClientProvider httpClientProvider, IUIAlertService uiAlertService, INetwork connectivity, IApp app)
                            : base(httpClientProvider, uiAlertService, connectivity)
        {
            // Android sends the full Version string, and every other platform sends ShortVersion.
            switch (Device.RuntimePlatform)
            {
                case "Android":
                    version = app.Version;
                    break;
                default:
                    version = app.ShortVersion;
                    break;
            }
        }

        public async Task<byte[]> GetPatchMapTile(int zoom, int y, int x)
        {
            try
            {
                // Null means no request was made because there is no client or no connection; an
                // empty array means the request was tried and either failed or threw.
                if (!ExistHttpClient(SellaNiaApiHttpClient))
                    return null;

                if (!HasInternet())
                {
                    return null;
                }

                // A Refit proxy is built on each call from the current client.
                var fcApi = RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings);
                var tileResponse = await fcApi.GetPatchMapsTile(zoom, y, x, version);
                if (!tileResponse.IsSuccessStatusCode)
                    return new byte[0];
                return await tileResponse.Content.ReadAsByteArrayAsync();
            }
            catch(Exception)
            {
                return new byte[0];
            }
        }
    }
}

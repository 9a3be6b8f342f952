using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.DeviceInfo;
using Refit;
using SellaNia.Services.Navigation;

namespace SellaNia.Repositories.Impl
{
    /// <summary>
    /// Base of the web repositories: the provider's HTTP clients, read on every call because the
    /// provider rebuilds them on sign-in and token refresh, the connectivity check, response
    /// parsing and the error alert.
    /// </summary>
    public abstract class BaseWebRepository : IBaseWebRepository
    {
        /// <summary>
        /// The Refit settings of every API client: bodies and replies go through Newtonsoft.Json,
        /// whose attributes the models carry.
        /// </summary>
        protected internal static readonly RefitSettings RefitSettings = new RefitSettings { ContentSerializer = new NewtonsoftJsonContentSerializer() };

        private readonly HttpClientProvider _httpClientProvider;
        private readonly INetwork _network;

        protected IUIAlertService UIAlertService { get; }

        protected BaseWebRepository(HttpClientProvider httpClientProvider, IUIAlertService uiAlertService, INetwork network)
        {
            _httpClientProvider = httpClientProvider;
            UIAlertService = uiAlertService;
            _network = network;
        }

        /// <summary>The signed-in client of the SellaNia API; null until a user signs in.</summary>
        protected HttpClient SellaNiaApiHttpClient => _httpClientProvider.SellaNiaApiHttpClient;

        /// <summary>The SellaNia API client without tokens, for the calls made before sign-in.</summary>
        protected HttpClient OpenSellaNiaApiHttpClient => _httpClientProvider.OpenSellaNiaApiHttpClient;

        /// <summary>The signed-in client of the map service (polygons and icons).</summary>
        protected HttpClient MapHttpClient => _httpClientProvider.MapHttpClient;

        protected bool ExistHttpClient(HttpClient httpClient) => httpClient != null;

        protected bool HasInternet() => _network.IsConnected();

        /// <summary>
        /// Cancels every request in progress on the SellaNia API client; it is shared, so the
        /// other repositories' requests on it end too.
        /// </summary>
        public void CancelSellaNiaHttpClientRequest()
        {
            SellaNiaApiHttpClient?.CancelPendingRequests();
        }

        /// <summary>
        /// The reply's JSON body as a T; the type's default when the status is not a success.
        /// </summary>
        protected async Task<T> GetObjectFor<T>(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
                return default;
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Shows the server's message of a refused request (the "Message" of its JSON body, else
        /// the reason phrase); a 500 shows the app's own server-error text.
        /// </summary>
        protected async Task HandleResponseErrorAsync(HttpResponseMessage response)
        {
            var message = response.ReasonPhrase;
            try
            {
                message = (string)JObject.Parse(await response.Content.ReadAsStringAsync())["Message"] ?? message;
            }
            catch (JsonReaderException)
            {
            }
            UIAlertService.ShowPersonalizedAlert(message, response.StatusCode == HttpStatusCode.InternalServerError);
        }
    }
}

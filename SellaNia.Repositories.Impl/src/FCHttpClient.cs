using System.Net.Http;

namespace SellaNia.Repositories.Impl
{
    /// <summary>
    /// The HTTP client the provider builds for the SellaNia API and the map service, with or
    /// without the handlers that add the session's tokens.
    /// </summary>
    public class FCHttpClient : HttpClient
    {
        public FCHttpClient()
        {
        }

        public FCHttpClient(HttpMessageHandler handler) : base(handler)
        {
        }
    }
}

using System.Net.Http;

namespace SellaNia.Data.Providers;

/// <summary>
/// The signed-in session with the service: the HTTP client the SellaNia API calls go through.
/// </summary>
public interface IOnlineSession
{
    HttpClient SellaNiaApiHttpClient { get; }
}

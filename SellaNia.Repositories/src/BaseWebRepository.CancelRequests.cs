namespace SellaNia.Repositories;

public partial class BaseWebRepository
{
    /// <summary>
    /// Cancels every request still in progress on the session's HTTP client; it is shared, so the
    /// other repositories' requests are cancelled too, and each cancelled call ends with a
    /// TaskCanceledException.
    /// </summary>
    public void CancelSellaNiaHttpClientRequest()
    {
        OnlineSession?.SellaNiaApiHttpClient?.CancelPendingRequests();
    }
}

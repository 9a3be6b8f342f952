/*
 * Holds the dependencies shared by the web repositories: the SellaNia API client, the logger, the
 * online session and an optional map service client. The public constructor sets all four, with
 * the map service defaulting to null. The protected two-argument constructor sets only the two API
 * clients, leaving the logger and session null.
 */
using System.Collections.Concurrent;
using System.Net.Http;
using SellaNia.Data.DataObjects;
using SellaNia.Data.Providers;
using SellaNia.Utils;
using SellaNia.Utils.HttpClientCommon;
using SellaNia.Utils.LoggerBase;
using ZentaTro.SellaNia.API.Contracts;
using Newtonsoft.Json;

namespace SellaNia.Repositories;

public interface IBaseWebRepository
{
    /// <summary>
    /// 取消正在进行中网络请求
    /// </summary>
    void CancelSellaNiaHttpClientRequest();
}

public partial class BaseWebRepository : IBaseWebRepository
{
    protected BaseWebRepository()
    {
    }

    public BaseWebRepository(
        ISellaNiaApi sellaNiaApi,
        IAppLoggerProxy loggerProxy,
        IOnlineSession onlineSession,
        IMapServiceApi mapServiceApi = null)
    {
        SellaNiaApi = sellaNiaApi;
        LoggerProxy = loggerProxy;
        OnlineSession = onlineSession;
        MapServiceApi = mapServiceApi;
    }

    protected BaseWebRepository(
        ISellaNiaApi sellaNiaApi,
        IMapServiceApi mapServiceApi)
    {
        SellaNiaApi = sellaNiaApi;
        MapServiceApi = mapServiceApi;
    }

    protected ISellaNiaApi SellaNiaApi { get; }

    protected IAppLoggerProxy LoggerProxy { get; }

    protected IOnlineSession OnlineSession { get; }

    /// <summary>
    /// Only subclasses that pass a map service client get a non-null value here.
    /// </summary>
    public IMapServiceApi MapServiceApi { get; }
}

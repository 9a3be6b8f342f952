/*
 * Refreshes the survey settings and the version settings from the API into the shared AppConstants
 * holders.
 */
using SellaNia.Data.Providers;
using SellaNia.Utils;
using SellaNia.Utils.HttpClientCommon;
using SellaNia.Utils.LoggerBase;

namespace SellaNia.Repositories;

public interface ICcmWebRepository
{
    Task ReloadCcmSettings();
}

public class CcmWebRepository : BaseWebRepository, ICcmWebRepository
{
    public CcmWebRepository(ISellaNiaApi sellaNiaApi, IMapServiceApi mapServiceApi, IAppLoggerProxy loggerProxy, IOnlineSession onlineSession) : base(sellaNiaApi, loggerProxy, onlineSession, mapServiceApi)
    {
    }

    public async Task ReloadCcmSettings()
    {
        // The two loads are wrapped separately, so a failure in the survey settings is logged and
        // the version settings still load.
        try
        {
            var surveySettings = await SellaNiaApi.GetCcmSettings();

            // A null reply leaves the current survey settings unchanged.
            if (surveySettings != null)
            {
                AppConstants.CcmSurveyPackage.PopulateSurveySettingsFromWeb(surveySettings);
                LoggerProxy.QuickDebug(
                    $"Loaded {surveySettings.Count} CCM settings from API. Satisfaction value: {AppConstants.CcmSurveyPackage.SatisfactionValue}");
            }
        }
        catch (Exception e)
        {
            LoggerProxy.QuickError(e);
        }

        try
        {
            var ccmVersionSettings = await SellaNiaApi.GetCcmVersionSettings();

            if (ccmVersionSettings != null)
            {
                AppConstants.CcmVersionSettings.PopulateSurveySettingsFromWeb(ccmVersionSettings);
                LoggerProxy.QuickDebug($"Loaded {ccmVersionSettings.Count} CCM version settings.");
            }
        }
        catch (Exception e)
        {
            LoggerProxy.QuickError(e);
        }
    }
}

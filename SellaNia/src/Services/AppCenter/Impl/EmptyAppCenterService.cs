/*
 * IAppCenter implementation that sends nothing. Like the reporting service, it registers itself as
 * Extensions.AppCenter, ignores events and crash info, and returns empty crash text. LogException
 * only builds the usual property set, stamped with UTC time, and then discards it.
 */
using SellaNia.Settings;
using System;
using System.Collections.Generic;

namespace SellaNia.Services.AppCenter.Impl
{
    public partial class EmptyAppCenterService : IAppCenter
    {
        private readonly IUserSettings _userSettings;
        private readonly IAppSettings _appSettings;

        public EmptyAppCenterService(IUserSettings userSettings,
                                     IAppSettings appSettings)
        {
            Extensions.AppCenter = this;
            this._userSettings = userSettings;
            this._appSettings = appSettings;
        }

        public void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            //Empty service
        }

        public void LogException(Exception exception, IDictionary<string, string> properties = null)
        {
            if (properties == null)
            {
                properties = new Dictionary<string, string>();
            }

            // Add throws if the caller's dictionary already has one of these keys, and nothing
            // here catches it.
            properties.Add("Email", _userSettings?.AuthData?.Email);
            properties.Add("ClientID", _userSettings?.AppModel?.ClientId);
            properties.Add("IsAppInBackground", _appSettings.IsAppInBackground.ToString());
            properties.Add("Timestamp", DateTime.UtcNow.ToString("MM/dd/yyyy HH:mm tt"));
            properties.Add("Screen", GetCurrentPage());
        }

        public string GetExtraInfoForCrashes()
        {
            return "";
        }

        public void StoreCrashExtraInfo()
        {
            //Do nothing
        }
    }
}

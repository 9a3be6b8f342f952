/*
 * Sends analytics events and handled exceptions to App Center and keeps diagnostic context for
 * crashes. The constructor registers the instance as Extensions.AppCenter. LogException adds user,
 * client, app state, screen, network and server reachability properties, then sets the App Center
 * user id before sending. It skips a repeat of the same exception type and message within fifteen
 * minutes of the last send. StoreCrashExtraInfo saves a similar context record through the crash
 * info repository, and GetExtraInfoForCrashes reads it back as text. Failures inside the reporting
 * calls are caught and ignored.
 */
using SellaNia.Repositories;
using SellaNia.Settings;
using ZentaTro.Services.Authentication.Models;
using AuthenticationModel = ZentaTro.Services.Authentication.Models.AuthenticationModel;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Plugin.Connectivity;
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace SellaNia.Services.AppCenter.Impl
{
    public partial class AppCenterServices : IAppCenter
    {
        private readonly IUserSettings _userSettings;
        private readonly IAppSettings _appSettings;
        private readonly ILastCrashInfoRepository _lastCrashInfoRepository;
        private readonly INetwork _network;

        private Exception _lastException;
        /// <summary>
        /// Lies far in the past. While _lastException is null, the first exception is sent
        /// regardless.
        /// </summary>
        private DateTime _lastTimeSent = new DateTime(2000, 1, 1);
        private TimeSpan _15Minutes = new TimeSpan(0, 15, 0);

        public AppCenterServices(IUserSettings userSettings,
                                 IAppSettings appSettings,
                                 ILastCrashInfoRepository lastCrashInfoRepository,
                                 INetwork network)
        {
            Extensions.AppCenter = this;
            this._userSettings = userSettings;
            this._appSettings = appSettings;
            this._lastCrashInfoRepository = lastCrashInfoRepository;
            this._network = network;
        }

        public void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            try
            {
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent(name, properties);
            }
            catch (Exception ex)
            { }
        }

        public void LogException(Exception exception, IDictionary<string, string> properties = null)
        {
            // Skips only when all of these hold: an exception was sent before, less than 15
            // minutes have passed, and type and message match. For example, an error sent at 10:00
            // and seen again at 10:10 is dropped; at 10:16 it is sent. This check is outside the
            // try, so a null exception throws here.
            if (_lastException != null && _lastTimeSent.Add(_15Minutes) > DateTime.Now && _lastException.GetType() == exception.GetType() && _lastException.Message == exception.Message)
            {
                //Do not send the same exception for 15 minutes
                return;
            }

            try
            {
                if (properties == null)
                {
                    properties = new Dictionary<string, string>();
                }

                // These keys are added to the caller's dictionary in place. If the dictionary
                // already holds one of them, Add throws, and the catch drops the whole report.
                properties.Add("Email", _userSettings?.AuthData?.Email);
                properties.Add("ClientID", _userSettings?.AppModel?.ClientId);
                properties.Add("IsAppInBackground", _appSettings.IsAppInBackground.ToString());
                properties.Add("Timestamp", DateTime.Now.ToString("MM/dd/yyyy HH:mm tt"));
                properties.Add("Screen", GetCurrentPage());

                properties.Add("HasInternet", _network.IsConnected().ToString());

                // Blocks the calling thread until the port 80 reachability check on the API base
                // URL finishes, with a 5000 ms timeout.
                bool urlIsReachable = Task.Run(async () => { return await CrossConnectivity.Current.IsRemoteReachable(_appSettings.ApiBaseUrl, 80, 5000); }).Result;

                properties.Add("UrlIsReachable", urlIsReachable.ToString());

                Microsoft.AppCenter.AppCenter.SetUserId(GetAppCenterUserIdString());

                Crashes.TrackError(exception, properties);

                // Set only after a successful send, so a failed attempt does not start the
                // 15-minute window.
                _lastException = exception;
                _lastTimeSent = DateTime.Now;
            }
            catch { }
        }

        private string GetAppCenterUserIdString()
        {
            // AppModel and AuthData are null before sign-in; the id then lacks those parts.
            var clientID = _userSettings.AppModel?.ClientId;
            // Gives "First Last" from the auth data. With no auth data, this is a single space, so
            // the id ends in "_ ".
            var email = ((AuthenticationModel)_userSettings.AuthData)?.FirstName + " " + ((AuthenticationModel)_userSettings.AuthData)?.LastName;

            return clientID + "_" + email;
        }

        public void StoreCrashExtraInfo()
        {
            try
            {
                Data.DataObjects.LastCrashInfoDbo lastCrashDbo = new Data.DataObjects.LastCrashInfoDbo()
                {
                    Email = _userSettings?.AuthData?.Email,
                    ClientId = _userSettings?.AppModel?.ClientId,
                    IsAppInBackground = _appSettings.IsAppInBackground.ToString(),
                    Timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm tt"),
                    Screen = GetCurrentPage()
                };

                // Saved so GetExtraInfoForCrashes can read this context back.
                _lastCrashInfoRepository.Save(lastCrashDbo);
            }
            catch { }
        }

        public string GetExtraInfoForCrashes()
        {
            try
            {
                var lastCrashInfo = _lastCrashInfoRepository.GetLastCrash();

                if (lastCrashInfo == null)
                {
                    // Nothing stored yet gives an empty string.
                    return "";
                }

                var sb = new StringBuilder();
                sb.Append("Email: " + lastCrashInfo.Email);
                sb.AppendLine();
                sb.Append("ClientID: " + lastCrashInfo.ClientId);
                sb.AppendLine();
                sb.Append("IsAppInBackground: " + lastCrashInfo.IsAppInBackground);
                sb.AppendLine();
                sb.Append("Timestamp: " + lastCrashInfo.Timestamp);
                sb.AppendLine();
                sb.Append("Screen: " + lastCrashInfo.Screen);
                sb.AppendLine();
                // Network state is read now, not taken from the stored record.
                sb.Append("HasInternet: " + _network.IsConnected().ToString());

                return sb.ToString();
            }
            catch { }

            return "";
        }


    }
}

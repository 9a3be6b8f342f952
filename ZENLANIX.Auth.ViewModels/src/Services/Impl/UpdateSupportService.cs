/*
 * Checks this app's version against minimum supported and suggested versions, which are fetched
 * from a web service on a timer and cached in local settings, and prompts the user to update.
 * StartAppVersionUpdateSchedulerAtInterval starts the periodic sync, which writes both minimums
 * into the auth manager and the settings. CheckAppUpdateStatusAsync compares the running version
 * with those minimums and shows a blocking alert or an optional confirm. One
 * CancellationTokenSource field is shared by every dialog, so a new check or RemoveAllPopups can
 * cancel the dialog that is currently showing.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ZENLANIX.Auth.Localization;
using ZENLANIX.Auth.Settings;
using ZENLANIX.Auth.Update;
using Mj.AppStoreLink;
using Newtonsoft.Json;
using ZENLANIX.Auth.Repositories.Impl;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace ZENLANIX.Auth.ViewModels.Services.Impl
{
    public class UpdateSupportService : IUpdateSupportService
    {
        /// <summary>
        /// Emits string.Empty once, after the first sync that succeeds following a start with
        /// isCallBackActiveOnce set to true.
        /// </summary>
        public IObservable<string> WhenInitialCCMSyncCompleted { get; }

        private readonly IAuthManager _authManager;
        private readonly IFCAuthStrings _stringsService;
        private readonly IUserDialogs _userDialogs;
        private readonly IAppStoreLink _appStoreLink;
        private readonly IDefaultLocalSettings _defaultLocalSettings;
        private readonly IAppStateService _appStateService;

        /// <summary>
        /// The current interval subscription; disposing it stops the periodic sync.
        /// </summary>
        private IDisposable _sub;

        private string BaseUrl;

        private readonly string MinSupportedVersion = "minsupportedversion";
        private readonly string MinSuggestedVersion = "minsuggestedversion";

        /// <summary>
        /// Set from the start call and cleared after the first completed sync, so the completion
        /// signal fires at most once per start.
        /// </summary>
        private bool IsCallBackActiveOnce;
        private TimeSpan PromptDialogDelay;
        /// <summary>
        /// Replaced by GetCancelToken for each dialog, so cancelling it targets the most recent
        /// prompt.
        /// </summary>
        private CancellationTokenSource _cancelToken;

        public UpdateSupportService(   IAuthManager authManager,
                           IFCAuthStrings stringsService, 
                                             IUserDialogs userDialogs,
                                  IAppStoreLink appStoreLink,
                             IDefaultLocalSettings defaultLocalSettings,
                                  IAppStateService appStateService)
        {
            _authManager = authManager;
            _stringsService = stringsService;
            _userDialogs = userDialogs;
            _appStoreLink = appStoreLink;
            _defaultLocalSettings = defaultLocalSettings;
            _appStateService = appStateService;
            WhenInitialCCMSyncCompleted =  new Subject<string>();
            _cancelToken = new CancellationTokenSource();
        }

        public void StartAppVersionUpdateSchedulerAtInterval(TimeSpan interval ,string baseClientUrl,  TimeSpan promptDialogDelay, bool isCallBackActiveOnce = false)
        {
            IsCallBackActiveOnce = isCallBackActiveOnce;
            BaseUrl = baseClientUrl;

            // Disposes any earlier timer first, so that repeated start calls leave one interval
            // subscription running, not several.
            StopAppVersionUpdateScheduler();
            PromptDialogDelay = promptDialogDelay;

            // Async lambda assigned to Action, so callers never await it; a failed sync is dropped
            // until the next tick, and overlapping runs are possible if a sync outlasts the
            // interval.
            Action syncAction = async () =>
            {
                try
                {
                    await SyncAndUpdateCCMVersionsAsync(BaseUrl);
                }
                catch
                {
                    return;
                }
                if (!IsCallBackActiveOnce)
                {
                    return;
                }

                // Cleared before OnNext so that later ticks skip the signal.
                IsCallBackActiveOnce = false;
                (WhenInitialCCMSyncCompleted as Subject<string>)?.OnNext(string.Empty);
            };

            Action startTimerSchedulerAction = () =>
            {
                _sub = Observable.Interval(interval)
                      .Subscribe((l) => {
                          syncAction();
                      });
            };

            // Observable.Interval first fires after one full interval, so the extra Task.Run below
            // makes a sync happen right away as well.
            startTimerSchedulerAction();
            Task.Run(syncAction);
        }

        public void StopAppVersionUpdateScheduler()
        {
            _sub?.Dispose();
        }

        public async Task<UpdateAppStatus> CheckAppUpdateStatusAsync(bool isUseCancelToken = true)
        {
            // Without both store identifiers, the store page can't be opened, so no version check
            // is made.
            if (string.IsNullOrEmpty(_authManager.AndroidPackageId) || string.IsNullOrEmpty(_authManager.ItunesAppStoreId))
                return UpdateAppStatus.DoesNotSupportUpdate;

            try
            {
                if(isUseCancelToken)
                {
                    // Cancels the token held by an earlier dialog so its prompt is dismissed
                    // before a new one can appear.
                    if (_cancelToken != null && _cancelToken.IsCancellationRequested == false)
                    {
                        _cancelToken.Cancel();
                        _cancelToken.Dispose();
                    }
                }

                return await AskForUpdatesAsync();
            }
            catch (OperationCanceledException)
            {
                // Reached when the dialog this call is awaiting is cancelled, for example by a
                // later check or by RemoveAllPopups.
                return UpdateAppStatus.UpdateNotRequired;
            }
            catch
            {
                if (_appStateService.IsAndroid)
                {
                    // in android the user dialogs may trow exception if the user dialogs are not loaded at the time of app starting.
                    // in this case we should skip the checking
                    return UpdateAppStatus.UpdateNotRequired;
                }

                // in iOS the user dialogs may throw exention at initial app start (not finished lunching)
                // we wait for a few milisconds to give core time to finish his work.
                await Task.Delay(500);
                // The retry does not cancel the token again and runs only once.
                try
                {
                    return await AskForUpdatesAsync();
                }
                catch
                {
                    return UpdateAppStatus.UpdateNotRequired;
                }
            }
        }

        public void RemoveAllPopups()
        {
            try
            {
                // Dismisses any prompt still open by cancelling the token it was given; exceptions
                // are swallowed.
                if (_cancelToken != null && _cancelToken.IsCancellationRequested == false)
                {
                    _cancelToken.Cancel();
                    _cancelToken.Dispose();
                }
            }
            catch
            {

            }
        }

        private async Task SyncAndUpdateCCMVersionsAsync(string baseClientUrl)
        {
            var response = await new UpdateSupportWebService().GetCCMVersionAsync(baseClientUrl);
            // A failed request, 204 No Content or missing body leaves the cached minimums as they
            // are.
            if (response.IsSuccessStatusCode == false || response.StatusCode == HttpStatusCode.NoContent || response.Content == null)
                return;

            var dict = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(await response.Content.ReadAsStringAsync());
            if (dict == null)
                return;

            // A missing key leaves the string null, and Convert.ToInt32 turns null into 0, so that
            // minimum then never blocks. A non-numeric value throws, and syncAction's catch drops
            // it.
            dict.TryGetValue(MinSupportedVersion, out string minsupportedversion);
            var versionSupported = Convert.ToInt32(minsupportedversion);
            _authManager.ApplicationMinSupportedVersion = versionSupported;
            _defaultLocalSettings.ApplicationMinSupportedVersion = versionSupported;

            dict.TryGetValue(MinSuggestedVersion, out string minsuggestedversion);
            var versionSuggested = Convert.ToInt32(minsuggestedversion);
            _authManager.ApplicationMinSuggestedVersion = versionSuggested;
            _defaultLocalSettings.ApplicationMinSuggestedVersion = versionSuggested;
        }

        private bool ArePreviousSavedVersionsValid()
        {
            var minSupported = _defaultLocalSettings.ApplicationMinSupportedVersion;
            var minSuggested = _defaultLocalSettings.ApplicationMinSuggestedVersion;

            // Settings use -1 for unknown. If only one value is -1, both are still copied, and the
            // -1 one never triggers a prompt.
            if (minSupported == -1 && minSuggested == -1)
                return false;

            _authManager.ApplicationMinSuggestedVersion = minSuggested;
            _authManager.ApplicationMinSupportedVersion = minSupported;
            return true;
        }

        private async Task<UpdateAppStatus> AskForUpdatesAsync()
        {
            // Saved settings are read only when a fetched minimum is still -1, and they then
            // overwrite the auth manager values. Example: version 5 with minimum supported 6 gives
            // a mandatory update; supported 3 and suggested 7 give a suggested update.
            if (_authManager.ApplicationVersionNumber == -1 || (AreCCMVersionsInvalid() && ArePreviousSavedVersionsValid() == false))
                return UpdateAppStatus.VersionsUnknown;

            if (_authManager.ApplicationVersionNumber < _authManager.ApplicationMinSupportedVersion)
                return await AskForMandatoryUpdateAsync();

            if (_authManager.ApplicationVersionNumber < _authManager.ApplicationMinSuggestedVersion)
                return await AskForSuggestedUpdateAsync();

            return UpdateAppStatus.UpdateNotRequired;

            bool AreCCMVersionsInvalid()
            {
                return _authManager.ApplicationVersionNumber == -1
                    || _authManager.ApplicationMinSuggestedVersion == -1
                    || _authManager.ApplicationMinSupportedVersion == -1;
            }
        }

        private async Task<UpdateAppStatus> AskForMandatoryUpdateAsync()
        {
            // In the background, the status is UpdateNotRequired rather than AppNeedsToBeUpdated,
            // so the next check asks again.
            if (_appStateService.IsAppInForeground == false)
                return UpdateAppStatus.UpdateNotRequired; // if it is not in foreground we don't have to show the prompt

            // The store opens only after the alert closes; a cancelled alert throws instead, and
            // that becomes UpdateNotRequired in the caller.
            await _userDialogs.AlertAsync(_stringsService.PleaseUpdateAppRequired, _stringsService.UpdateAppMessage, _stringsService.Update, GetCancelToken());
            _appStoreLink.OpenAppStorePage(_authManager.AndroidPackageId, _authManager.ItunesAppStoreId);
            return UpdateAppStatus.AppNeedsToBeUpdated;
        }

        private async Task<UpdateAppStatus> AskForSuggestedUpdateAsync()
        {
            if (_appStateService.IsAppInForeground && CanDisplayUpdatePrompt())
            {
                var question = _stringsService.PleaseUpdateAppOptional;
                var isYes = await _userDialogs.ConfirmAsync(question, _stringsService.UpdateAppMessage, _stringsService.Update, _stringsService.NotNow, GetCancelToken());
                if (isYes)
                {
                    _appStoreLink.OpenAppStorePage(_authManager.AndroidPackageId, _authManager.ItunesAppStoreId);
                    return UpdateAppStatus.OpenStoreApp;
                }

                // Only the "not now" answer records the time, which starts the quiet period
                // counted by CanDisplayUpdatePrompt.
                _defaultLocalSettings.LastTimeUpdateSupportDialogDisplayed = DateTime.Now;
            }
            return UpdateAppStatus.UpdateNotRequired;

            bool CanDisplayUpdatePrompt()
            {
                // Example: with a delay of 3600 seconds, a prompt last shown at 10:00 is not shown
                // again before 11:00.
                var delay = _defaultLocalSettings.LastTimeUpdateSupportDialogDisplayed.AddSeconds(PromptDialogDelay.TotalSeconds);
                return delay.CompareTo(DateTime.Now) <= 0;
            }
        }

        private CancellationToken GetCancelToken()
        {
            _cancelToken = new CancellationTokenSource();
            return _cancelToken.Token;
        }
    }
}

/*
 * Declares update status codes and a service that checks status once or on a timer, which
 * StopAppVersionUpdateScheduler stops. Failures are negative and outcomes positive. Aliases like
 * DoesNotSupportUpdate equal their target, so one switch cannot list both.
 */
using System;
using System.Threading.Tasks;

namespace ZENLANIX.Auth.Update
{
    public enum UpdateAppStatus
    {
        BadRequest = -1,
        NotSupported = -2,
        VersionsUnknown = -3,
        DoesNotSupportUpdate = NotSupported,
        Needed = 1,
        NotNeeded = 2,
        OpenStoreApp = 3,
        AppNeedsToBeUpdated = Needed,
        UpdateNotRequired = NotNeeded
    }

    public interface IUpdateSupportService
    {
        Task<UpdateAppStatus> CheckAppUpdateStatusAsync(bool isUseCancelToken = true);

        void StartAppVersionUpdateSchedulerAtInterval(TimeSpan interval, string baseClientUrl, TimeSpan promptDialogDelay, bool isCallBackActiveOnce = false);

        void StopAppVersionUpdateScheduler();

        void RemoveAllPopups();

        IObservable<string> WhenInitialCCMSyncCompleted { get; }
    }
}

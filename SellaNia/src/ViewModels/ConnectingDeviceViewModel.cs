/*
 * Polls the provisioning service every ten seconds until an active device is found, then navigates
 * to the device-connected screen. A previous timer is always disposed before a new one starts, so
 * only one poll runs at a time. The flag set by Init is passed along on navigation.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using SellaNia.Repositories;
using SellaNia.Services;
using SellaNia.Services.Navigation;
using SellaNia.Settings;
using SellaNia.ViewModels.Infrastructure;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    public class ConnectingDeviceViewModel : CoreViewModel
    {
        private readonly IAssetPoiDetailWebRepo assetPoiDetailWebRepo;
        private readonly IProvisioningWebRepoImpl provisioningWebRepo;
        private readonly IViewModelNavigator viewModelNavigator;
        private readonly IUserSettings userSettings;

        private const string HeaderFileName = "ic_tutorialconnecting";
        public ImageSource HeaderImageSource => ImageSource.FromFile(HeaderFileName);

        /// <summary>
        /// Subscription to the polling interval; disposing it stops further ticks.
        /// </summary>
        private System.IDisposable connectionTimer { get; set; }

        private bool _isOnSignUp;

        public ConnectingDeviceViewModel(ICoreServices services) : base(services)
        {
            assetPoiDetailWebRepo = services.AssetDetailWebRepository;
            provisioningWebRepo = services.ProvisioningWebRepository;
            viewModelNavigator = services.ViewModelNavigator;
            userSettings = services.UserSettings;
        }

        /// <summary>
        /// Call before starting the timer, since the flag is read when navigation is pushed.
        /// </summary>
        public void Init(bool isOnSignUp)
        {
            _isOnSignUp = isOnSignUp;
        }

        public void StartConnectionTimer()
        {
            if (connectionTimer != null)
            {
                connectionTimer.Dispose();
                connectionTimer = null;
            }

            // The first tick fires ten seconds after subscribing; any exception in a tick is
            // swallowed, so a failed poll simply waits for the next one.
            connectionTimer = Observable.Interval(TimeSpan.FromSeconds(10)).Subscribe(async x =>
            {
                try
                {
                    var listOfDevices = await provisioningWebRepo.GetDevicesAsync();
                    if (listOfDevices != null && listOfDevices.Count > 0)
                    {
                        // When the last provisioned device is listed, only that device is checked;
                        // the other devices are checked only if it is absent.
                        if (listOfDevices.Any(y => y.DeviceId == userSettings.LastProvisionedDeviceId))
                        {
                            var isActiveAssetStatus = await assetPoiDetailWebRepo.GetIsActiveAssetStatusByDeviceId(userSettings.LastProvisionedDeviceId);
                            if (isActiveAssetStatus)
                            {
                                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                                {
                                    viewModelNavigator.Push<DeviceConnectedViewModel>(_isOnSignUp, true);
                                });
                                // Returning ends only this tick; the subscription keeps polling
                                // until StopConnectionTimer disposes it.
                                return;
                            }
                        }
                        else
                        {
                            // Devices are checked in list order, one awaited call each.
                            foreach (var deviceInfo in listOfDevices)
                            {
                                var isActiveAssetStatus = await assetPoiDetailWebRepo.GetIsActiveAssetStatusByDeviceId(deviceInfo.DeviceId);
                                if (isActiveAssetStatus)
                                {
                                    // The first active device found in the loop triggers
                                    // navigation.
                                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                                    {
                                        viewModelNavigator.Push<DeviceConnectedViewModel>(_isOnSignUp, true);
                                    });
                                    return;
                                }
                            }
                        }
                    }
                }
                catch (Exception) { }
            });
        }

        /// <summary>
        /// Safe to call repeatedly; the null check makes a second call do nothing.
        /// </summary>
        public void StopConnectionTimer()
        {
            connectionTimer?.Dispose();
            connectionTimer = null;
        }
    }
}

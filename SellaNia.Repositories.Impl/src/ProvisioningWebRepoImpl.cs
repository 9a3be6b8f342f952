/*
 * Wraps Refit calls that check users and devices, list, add and delete a user's provisioned
 * devices, and create express accounts. Each method builds a Refit proxy over one of the
 * provider's clients, awaits the call and maps the response. None catches exceptions, so network
 * and parsing errors reach the caller. Successful device additions and express sign-ups record the
 * device ID in user settings.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Refit;
using System.Net.Http;
using System.Collections.Generic;
using Newtonsoft.Json;
using SellaNia.Utils.Constants;
using ZentaTro.SellaNia.API.Contracts;
using SellaNia.Settings;
using ZentaTro.SellaNia.API.Contracts.Enums;
using System.Reactive.Linq;
using SellaNia.Repositories;
using SellaNia.Services;
using SellaNia.Services.Navigation;
using Plugin.DeviceInfo;

namespace SellaNia.Repositories.Impl
{
    /// <summary>
    /// Device provisioning and express sign-up calls. The open client serves the sign-up calls,
    /// made before any sign-in, and the authenticated client serves the rest, and AppModel must be
    /// set before using the latter.
    /// </summary>
    public class ProvisioningWebRepoImpl : BaseWebRepository, IProvisioningWebRepoImpl
    {
        private readonly IUserSettings _userSettings;

        public ProvisioningWebRepoImpl(IUserSettings userSettings, HttpClientProvider httpClientProvider, IUIAlertService uiAlertService, INetwork connectivity)
                                : base(httpClientProvider, uiAlertService, connectivity)
        {
            _userSettings = userSettings;
        }

        public async Task<bool> IsFcUser(string email)
        {
            // Refit parses the response into a typed object here, unlike the device calls below,
            // which read raw HttpResponseMessage content.
            return (await RestService.For<ISellaNiaApi>(OpenSellaNiaApiHttpClient, RefitSettings).IsFcUser(email)).IsFCUser;
        }
        public async Task<bool> IsDeviceValid(string deviceId)
        {
            var fcApi = RestService.For<ISellaNiaApi>(OpenSellaNiaApiHttpClient, RefitSettings);
            return (await fcApi.IsDeviceValid(deviceId)).IsValidDevice;
        }

        public async Task<List<DeviceProvisioningDetail>> GetDevicesAsync()
        {
            List<DeviceProvisioningDetail> devices = new List<DeviceProvisioningDetail>();

            HttpResponseMessage httpResponseMessage = await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings).GetAllDevicesAsync(_userSettings.AppModel.ClientId);
            // A failed status and an empty or null body both yield an empty list, so callers
            // cannot tell a failure from a user with no devices.
            if (!httpResponseMessage.IsSuccessStatusCode)
                return devices;
            var content = await httpResponseMessage.Content.ReadAsStringAsync();

            var container = JsonConvert.DeserializeObject<IEnumerable<DeviceProvisioningDetail>>(content);
            if (container == null || container.Count() == 0) //user has not any device
                return devices;

            return container.ToList();
        }

        public async Task<List<DeviceProvisioningDetail>> DeleteDeviceAsync(string deviceId)
        {
            HttpResponseMessage httpResponseMessage = await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings).DeleteDeviceAsync(deviceId, _userSettings.AppModel.ClientId);

            // Unlike GetDevicesAsync, a failure here returns null rather than an empty list; on
            // success the list comes from the response body.
            if (!httpResponseMessage.IsSuccessStatusCode)
                return null;

            var content = await httpResponseMessage.Content.ReadAsStringAsync();

            var container = JsonConvert.DeserializeObject<IEnumerable<DeviceProvisioningDetail>>(content);
            if (container == null)
                return null;

            return container.ToList();
        }

        public async Task<DeviceStatusEnum> AddDeviceAsync(string deviceId)
        {
            // UnknownError stands for both a failed status and a body that deserializes to null.
            var errorRes = DeviceStatusEnum.UnknownError;

            HttpResponseMessage httpResponseMessage = await RestService.For<ISellaNiaApi>(SellaNiaApiHttpClient, RefitSettings).AddDeviceAsync(deviceId, _userSettings.AppModel.ClientId);

            if (!httpResponseMessage.IsSuccessStatusCode)
                return errorRes;

            var content = await httpResponseMessage.Content.ReadAsStringAsync();

            var container = JsonConvert.DeserializeObject<NewDeviceResult>(content);
            if (container == null)
                return errorRes;

            // The device ID is saved whenever a result parses, whatever NewDeviceStatus it
            // carries; a parsed AlreadyTaken status, for example, still updates
            // LastProvisionedDeviceId.
            _userSettings.LastProvisionedDeviceId = deviceId;

            return container.NewDeviceStatus;
        }

        public async Task<bool> CreateExpressUser(AccountUser newUser, string deviceId)
        {
            // The new account is sent with a single device entry that holds only the device ID.
            var expressAccount = new AccountCreationParameters
            {
                User = newUser,
                Devices = new List<DeviceProvisioningDetail> { new DeviceProvisioningDetail { DeviceId = deviceId } }
            };

            var createExpressAccountResponse = await RestService.For<ISellaNiaApi>(OpenSellaNiaApiHttpClient, RefitSettings).CreateExpressAccount(expressAccount);

            // Sign-up counts as successful only when the account status is Success and the first
            // device's status is neither UnknownError nor AlreadyTaken; any other device status
            // passes.
            if (createExpressAccountResponse.Status != AccountCreationStatusEnum.Success || createExpressAccountResponse.Devices.FirstOrDefault().Status == DeviceStatusEnum.UnknownError
                                || createExpressAccountResponse.Devices.FirstOrDefault().Status == DeviceStatusEnum.AlreadyTaken)
            {
                return false;
            }

            // The device ID is stored only after that check passes.
            _userSettings.LastProvisionedDeviceId = deviceId;

            return true;
        }

    }
}

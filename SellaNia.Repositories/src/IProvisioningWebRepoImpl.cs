/*
 * Declares asynchronous provisioning calls: checking an email and a device id, listing, adding and
 * deleting devices, and creating an express user for a device.
 */
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SellaNia.Repositories
{
    public interface IProvisioningWebRepoImpl
    {
        Task<bool> IsFcUser(string email);
        Task<bool> IsDeviceValid(string deviceId);
        Task<List<DeviceProvisioningDetail>> GetDevicesAsync();
        /// <summary>
        /// Deleting returns a device list, not a status.
        /// </summary>
        Task<List<DeviceProvisioningDetail>> DeleteDeviceAsync(string deviceId);
        /// <summary>
        /// Adding reports its outcome as a DeviceStatusEnum value.
        /// </summary>
        Task<DeviceStatusEnum> AddDeviceAsync(string deviceId);
        Task<bool> CreateExpressUser(AccountUser newUser, string deviceId);
    }
}

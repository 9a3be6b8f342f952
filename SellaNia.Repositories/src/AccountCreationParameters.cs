/*
 * Carries the input for creating an account: one user plus a list of devices, each given by a
 * string id and a status.
 */
using ZentaTro.SellaNia.API.Contracts.Enums;

using ZentaTro.SellaNia.API.Contracts;

using System.Collections.Generic;

namespace SellaNia.Repositories
{
    public class AccountCreationParameters
    {
        public AccountUser User { get; set; }

        public List<DeviceProvisioningDetail> Devices { get; set; }
    }

    public class DeviceProvisioningDetail
    {
        public string DeviceId { get; set; }

        public DeviceStatusEnum Status { get; set; }

    }
}

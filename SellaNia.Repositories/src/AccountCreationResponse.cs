/*
 * Holds the outcome of account creation: a client id, an overall status, and a list pairing each
 * device id with its own status.
 */
using ZentaTro.SellaNia.API.Contracts.Enums;

using System.Collections.Generic;

namespace SellaNia.Repositories
{
    public class AccountCreationResponse
    {
        public string ClientId { get; set; }

        public List<DeviceStatus> Devices { get; set; }

        public AccountCreationStatusEnum Status { get; set; }
    }

    public class DeviceStatus
    {
        public string DeviceId { get; set; }

        public DeviceStatusEnum Status { get; set; }
    }
}

using Newtonsoft.Json;

namespace SellaNia.Repositories
{
    /// <summary>
    /// The Newtonsoft.Json import is unused here, so the properties serialize under their own
    /// names.
    /// </summary>
    public class DeviceValidity
    {
        /// <summary>
        /// Gets or sets the device id.
        /// </summary>
        /// <value>The device id.</value>
        public string DeviceId { get; set; }

        /// <summary>
        /// Gets or sets the is valid device.
        /// </summary>
        /// <value>The is valid device.</value>
        public bool IsValidDevice { get; set; }
    }
}

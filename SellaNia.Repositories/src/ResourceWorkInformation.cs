using System;
using ZentaTro.SellaNia.API.Contracts.Enums;

namespace SellaNia.Repositories
{
    /// <summary>
    /// WorkStatusTimeStamp is nullable, so a status can exist without a known time.
    /// </summary>
    public class ResourceWorkInformation
    {
        /// <summary>
        /// Gets or sets the work status.
        /// </summary>
        /// <value>The work status.</value>
        public ZentaTro.SellaNia.API.Contracts.Enums.WorkStatusEnum WorkStatus { get; set; }

        /// <summary>
        /// Gets or sets the work status time stamp.
        /// </summary>
        /// <value>The work status time stamp.</value>
        public DateTime? WorkStatusTimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the communication method.
        /// </summary>
        /// <value>The communication method.</value>
        public CommunicationMethodEnum CommunicationMethod { get; set; }
    }
}

using System;
using SellaNia.Utils;

namespace SellaNia.Repositories
{
    /// <summary>
    /// ClientId is an int here, while AccountCreationResponse.ClientId is a string.
    /// </summary>
    public class SystemOptions
    {
        /// <summary>
        /// Gets or sets the system options identifier.
        /// </summary>
        /// <value>The system options identifier.</value>
        public Guid SystemOptionsId { get; set; }

        /// <summary>
        /// Gets or sets the name of the company.
        /// </summary>
        /// <value>The name of the company.</value>
        public string CompanyName { get; set; }

        /// <summary>
        /// Gets or sets the client identifier.
        /// </summary>
        /// <value>The client identifier.</value>
        public int ClientId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show LSD].
        /// </summary>
        /// <value><c>true</c> if [show LSD]; otherwise, <c>false</c>.</value>
        public bool ShowLSD { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show patch maps].
        /// </summary>
        /// <value><c>true</c> if [show patch maps]; otherwise, <c>false</c>.</value>
        public bool ShowPatchMaps { get; set; }

        /// <summary>
        /// Gets or sets the support email.
        /// </summary>
        /// <value>The support email.</value>
        public string SupportEmail { get; set; }
    }
}

using System;

namespace SellaNia.Repositories
{
    /// <summary>
    /// Both nested information objects may be null when the payload omits them.
    /// </summary>
    public class ResourceContactInfoResult
    {
        /// <summary>
        /// Gets or sets the resource id.
        /// </summary>
        /// <value>The resource id.</value>
        public Guid ResourceId { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the personal information.
        /// </summary>
        /// <value>The personal information.</value>
        public ResourcePersonalInformation PersonalInformation { get; set; }

        /// <summary>
        /// Gets or sets the work information.
        /// </summary>
        /// <value>The work information.</value>
        public ResourceWorkInformation WorkInformation { get; set; }
    }
}

using System;

namespace ZentaTro.SellaNia.API.Contracts.Poi
{
    /// <summary>
    /// One selectable entry in a type filter list; IsSelected starts false.
    /// </summary>
    public class PoiTypeFilter
    {
        /// <summary>
        /// Id field
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// Description field
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// IsSelected field
        /// </summary>
        public bool IsSelected { get; set; }
    }
}

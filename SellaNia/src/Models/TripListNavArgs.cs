/*
 * Carries a single asset id.
 */
using System;

namespace SellaNia.Models
{
    public class TripListNavArgs
    {
        public Guid AssetId { get; set; }
    }
}

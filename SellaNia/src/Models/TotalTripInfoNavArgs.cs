/*
 * Carries an asset id and the start and end dates of a trip range.
 */
using System;

namespace SellaNia.Models
{
    public class TotalTripInfoNavArgs
    {
        public Guid AssetId { get; set; }
        public DateTime TripsStartDate { get; set; }
        public DateTime TripsEndDate { get; set; }
    }
}

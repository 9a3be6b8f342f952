/*
 * Records one position with its address and time.
 */
using System;

namespace SellaNia.Data.DataObjects
{
    public class LocationDbo
    {
        public LocationDbo()
        {
            // Each new instance gets a fresh random ID, so no two constructed locations share one.
            this.ID = Guid.NewGuid();
        }
        public Guid ID { get; set; }
        public double lat { get; set; }
        public double lng { get; set; }
        public string Address { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}

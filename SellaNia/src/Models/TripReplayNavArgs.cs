/*
 * Carries a trip id, its start and end time, and an initial map position.
 */
using System;

namespace SellaNia.Models
{
    public class TripReplayNavArgs
    {
        public Guid TripId { get; set; }
        public DateTime TripStartTime { get; set; }
        public DateTime TripEndTime { get; set; }
        public double InitialLat { get; set; }
        public double InitialLng { get; set; }
    }
}

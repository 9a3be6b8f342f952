/*
 * Navigation data for a breadcrumb trail: the asset, the trip time window, a starting position and
 * snapshot id, the breadcrumb list, and the first trip date as text.
 */
using ZentaTro.SellaNia.API.Contracts;
using System;
using System.Collections.Generic;

namespace SellaNia.Models
{
    public class BreadcrumbTrailNavArgs
    {
        public Guid AssetId { get; set; }
        public DateTime TripStartTime { get; set; }
        public DateTime TripEndTime { get; set; }
        public double InitialLat { get; set; }
        public double InitialLng { get; set; }
        public long InitialSnapshotId { get; set; }
        public List<BreadcrumbSnapshotDto> Breadcrumbs { get; set; }
        public string FirstTripDate { get; set; }
    }
}

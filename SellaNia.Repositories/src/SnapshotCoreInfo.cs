/*
 * Holds the facts shared by trip start and end points and by full snapshots: address, two fuel
 * levels, a home-base flag, two time stamps and a reference id.
 */
using ZentaTro.SellaNia.API.Contracts.Enums;

using System;

namespace SellaNia.Repositories
{
    public class SnapshotCoreInfo
    {
        public FCAddress Address { get; set; }

        public DateTime? BranchTimeStamp { get; set; }

        public double FuelLevel { get; set; }

        public double FuelLevel2 { get; set; }

        public bool IsAtHomeBase { get; set; }

        public DateTime? LocalTimeStamp { get; set; }

        public Guid? SnapshotRefId { get; set; }
    }
}

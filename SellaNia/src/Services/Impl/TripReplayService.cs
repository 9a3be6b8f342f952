/*
 * Builds a trip replay from a trip's details, fetched by trip id. Snapshots are ordered by
 * timestamp, and each becomes a node carrying position, speed, a moving, idle or crash status,
 * violation names, a joined address and an icon file name. The icon is chosen by priority: crash,
 * trip start, trip end, several violations, a single violation by type, stopped, and otherwise a
 * heading sector. The chosen icon is then prefixed with a platform-specific path. HasStartPoint
 * and HasEndPoint are reset at the start of each build and limit the timestamp fallback for start
 * and end to one node each.
 */
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SellaNia.Repositories;
using Xamarin.Forms;

namespace SellaNia.Services.Impl
{
    public class TripReplayService : ITripReplayService
    {
        /// <summary>
        /// Set once a node has been marked as start or end; only the timestamp match checks these
        /// flags, so a SnapshotRefId match still marks later nodes.
        /// </summary>
        private bool HasStartPoint { get; set; }
        private bool HasEndPoint { get; set; }

        private readonly ITripReplayWebRepo tripReplayWebRepo;

        public TripReplayService(ITripReplayWebRepo tripReplayWebRepo)
        {
            this.tripReplayWebRepo = tripReplayWebRepo;
        }

        public async Task<TripReplayDto> GetTripReplayDto(Guid tripId)
        {
            var assetTripDetails = await tripReplayWebRepo.GetTripDetailByTripId(tripId);

            return BuildTripReplay(assetTripDetails);
        }

        TripReplayDto BuildTripReplay(AssetTripDetails assetTripDetails)
        {
            HasStartPoint = false;
            HasEndPoint = false;

            TripReplayDto tripReplay = new TripReplayDto() { Id = assetTripDetails.TripId };
            // With null or no snapshots, the result carries only the trip id and no nodes are
            // added.
            if (assetTripDetails.Snapshots != null && assetTripDetails.Snapshots.Count() > 0)
            {
                foreach (var ss in assetTripDetails.Snapshots.OrderBy(x => x.TimeStamp))
                {
                    TripNodeDto node = new TripNodeDto() { Id = assetTripDetails.TripId, Name = ss.SnapshotRefId };

                    // Any speed above zero counts as moving, and zero or less counts as idle.
                    node.Status = ss.Speed > 0 ? "moving" : "idle";

                    node.SnapshotRefId = ss.SnapshotRefId;
                    // A missing local timestamp becomes DateTime.MinValue.
                    node.Timestamp = ss.LocalTimeStamp ?? DateTime.MinValue;
                    node.Latitude = ss.GPSPosition.Latitude;
                    node.Longitude = ss.GPSPosition.Longitude;
                    node.Speed = ss.Speed;
                    node.SpeedLimit = ss.SpeedLimit;
                    node.Address = AddressString(ss.Address);
                    node.Violations = new List<string>();

                    if (ss.IsSpeedingViolated) node.Violations.Add("Speeding");
                    if (ss.IsRacingViolated) node.Violations.Add("Racing");
                    if (ss.IsHarshBreakingViolated) node.Violations.Add("HarshBreaking");
                    if (ss.IsHarshCorneringViolated) node.Violations.Add("Cornering");
                    if (ss.IsRapidAccelerationViolated) node.Violations.Add("RapidAcceleration");
                    // Reason code 301 overrides the status; the added "Crash" entry also counts
                    // toward the violation total, but the crash icon branch is checked first.
                    if (ss.ReasonCode == 301) { node.Status = "crash"; node.Violations.Add("Crash"); }

                    GetSnapshotIconUrl(ss, assetTripDetails, node.Violations, ref node);

                    tripReplay.Nodes.Add(node);
                }
            }
            return tripReplay;
        }

        private void GetSnapshotIconUrl(ZentaTro.SellaNia.API.Contracts.Snapshot ss, AssetTripDetails tripReplay, List<string> violations, ref TripNodeDto node)
        {
            // Every node starts as a waypoint, and only the start and end branches change its
            // type; the branches are tried in order and the first match wins.
            node.NodeType = TripNodeTypeEnum.Way;
            if (node.Status == "crash")
            {
                node.Icon = "289.png"; // crash
            }
            else if ((!string.IsNullOrWhiteSpace(ss.SnapshotRefId) && ss.SnapshotRefId.Equals(tripReplay.StartPoint.SnapshotRefId)) || 
                    (ss.LocalTimeStamp.Equals(tripReplay.StartPoint.LocalTimeStamp) && !HasStartPoint))
            {
                // Chosen when the non-blank SnapshotRefId equals the start point's, or when the
                // local timestamps match and no start has been marked yet.
                node.Icon = "287.png"; // start
                node.NodeType = TripNodeTypeEnum.Start;
                HasStartPoint = true;
            }
            else if ((!string.IsNullOrWhiteSpace(ss.SnapshotRefId) && ss.SnapshotRefId.Equals(tripReplay.EndPoint.SnapshotRefId)) || 
                    (ss.LocalTimeStamp.Equals(tripReplay.EndPoint.LocalTimeStamp) && !HasEndPoint))
            {
                // Follows the same rule as the start branch, checked against the end point and
                // HasEndPoint, and only when the node was not marked as start.
                node.Icon = "288.png"; // end
                node.NodeType = TripNodeTypeEnum.End;
                HasEndPoint = true;
            }
            else if (violations.Count > 1)
            {
                // Two or more violations share one combined icon, for example speeding plus
                // racing.
                node.Icon = "294.png"; // violations
            }
            else if (violations.Count == 1) // single violations
            {
                // Each single violation name maps to its own icon; a name not listed leaves the
                // icon unset.
                switch (violations[0])
                {
                    case "Speeding":
                        node.Icon = "295.png"; // speeding
                        break;
                    case "Racing":
                        node.Icon = "293.png"; // Racing
                        break;
                    case "HarshBreaking":
                        node.Icon = "290.png"; // hard_break
                        break;
                    case "Cornering":
                        node.Icon = "291.png"; // cornering
                        break;
                    case "RapidAcceleration":
                        node.Icon = "292.png"; // rapid_acc
                        break;
                }
            }
            else
            {
                //no violations
                if (ss.Speed == 0)
                {
                    // A speed of exactly zero shows the stop icon; any other speed picks a heading
                    // icon.
                    node.Icon = "015.png"; // Stop
                }
                else // no stops
                {
                    // bearing 
                    switch ((int)Math.Truncate(ss.Direction / 45f + 0.5))
                    {
                        // Direction / 45 + 0.5, truncated, rounds to the nearest 45-degree sector.
                        // For example, 100 gives 2.72, so sector 2, and 350 gives 8.28, so sector
                        // 8. Sector 8 falls to the default icon, as does any value from 337.5 up
                        // to below 382.5.
                        case 0:
                            node.Icon = "016.png";
                            break;
                        case 1:
                            node.Icon = "145.png";
                            break;
                        case 2:
                            node.Icon = "146.png";
                            break;
                        case 3:
                            node.Icon = "147.png";
                            break;
                        case 4:
                            node.Icon = "148.png";
                            break;
                        case 5:
                            node.Icon = "149.png";
                            break;
                        case 6:
                            node.Icon = "150.png";
                            break;
                        case 7:
                            node.Icon = "151.png";
                            break;
                        default:
                            node.Icon = "144.png";
                            break;
                    }
                }
            }

            // iOS gets "map/standard/" plus the file name, for example "map/standard/295.png",
            // while other platforms get "map295.png"; a node with no icon is left unprefixed.
            if (!string.IsNullOrEmpty(node.Icon))
                node.Icon = Device.RuntimePlatform == "iOS" ? $"map/standard/{node.Icon}" : "map" + node.Icon;
        }

        private string AddressString(AddressDto address)
        {
            // Blank parts are dropped before joining, so if only street and city are set the
            // result is "Street, City".
            return String.Join(", ", (new string[] { address.Street, address.Street2, address.City, address.PostalCode, address.ProvinceCode, address.CountryCode }).Where(x => !string.IsNullOrWhiteSpace(x)));
        }
    }
}

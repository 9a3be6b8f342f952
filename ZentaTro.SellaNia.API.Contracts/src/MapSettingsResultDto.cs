/*
 * Carries map display options: toggles for points of interest, labels, traffic, assets and the
 * patch map, the map type, list pinning, and the time of the last alert check.
 */
using System;
using System.Runtime.Serialization;

namespace ZentaTro.SellaNia.API.Contracts
{
    [DataContract]
    public class MapSettingsResultDto
    {
        public MapSettingsResultDto()
        {
            // MapType is the only property given a non-default starting value. All flags start
            // false and LastAlertCheckTime starts at DateTime.MinValue.
            MapType = "ROADMAP";
        }

        [DataMember]
        public bool UseDirectionIconsForAssetsOnMap { get; set; }
        [DataMember]
        public bool ShowPois { get; set; }
        [DataMember]
        public bool ShowPoisLabels { get; set; }
        [DataMember]
        public bool ShowAssetsLabels { get; set; }
        [DataMember]
        public string MapType { get; set; }
        [DataMember]
        public bool IsListPinned { get; set; }
        [DataMember]
        public bool ShowTraffic { get; set; }
        [DataMember]
        public DateTime LastAlertCheckTime { get; set; }
        [DataMember]
        public bool ShowAllAssets { get; set; }
        /// <summary>
        /// Separate from BranchOptionsDto.IsDefaultDistanceMetric; nothing here keeps the two in
        /// step.
        /// </summary>
        [DataMember]
        public bool IsDefaultDistanceMetric { get; set; }
        [DataMember]
        public bool ShowAssetAsResourceNameFirst { get; set; }
        [DataMember]
        public bool ShowPatchMap { get; set; }
    }
}

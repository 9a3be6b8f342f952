/*
 * Groups assets and points of interest into one cluster. The two counts are separate properties
 * and are not computed from the lists here.
 */
using System;
using System.Collections.Generic;

namespace SellaNia.Data.DataObjects
{
    public class ClusterDbo
    {
        public Guid ID { get; set; } = Guid.Empty;
        public int NumOfAssets { get; set; }
        public int NumOfPOIs { get; set; }
        public List<AssetDbo> AssetList { get; set; }
        public List<PoiDbo> PoiList { get; set; }
        public Guid ClusterId { get; set; }
    }
}

namespace SellaNia.Utils.Enums
{
    /// <summary>
    /// What a row of the search or cluster lists stands for: an asset, a POI, an address found by
    /// the location search (Other), or the "add a POI" row.
    /// </summary>
    public enum AssetPoiTypeEnum
    {
        Asset,
        Poi,
        Other,
        AddPoiType,
        // The names the map view model and the search list use (a searched address is Other).
        ASSET = Asset, POI = Poi, Place = Other
    }
}

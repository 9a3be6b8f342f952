namespace SellaNia.Data.DataObjects
{
    /// <summary>
    /// What a map item is, stored as an int in MapItemType. The values are those of
    /// SellaNia.Maps.MarkerType, so either name reads the same stored number.
    /// </summary>
    public enum MapItemTypeDbo
    {
        Cluster = -1,
        Asset = 2,
        Poi = 4,
        PoiPowered = 5,
        DroppedMarker = 6
    }
}

namespace GooglemapsClustering.Clustering.Data.Geometry
{
    /// <summary>
    /// What a single map marker stands for: an asset (vehicle) or a point of interest.
    /// </summary>
    public enum MarkerTypeEnum
    {
        Asset,
        Poi
    }
}

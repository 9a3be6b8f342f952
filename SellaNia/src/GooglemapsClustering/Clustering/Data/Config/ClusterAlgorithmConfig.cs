namespace GooglemapsClustering.Clustering.Data.Config
{
    /// <summary>
    /// Settings of the grid clustering, read through Get.
    /// </summary>
    public class ClusterAlgorithmConfig
    {
        public static ClusterAlgorithmConfig Get { get; } = new ClusterAlgorithmConfig();

        /// <summary>
        /// From this zoom level on (street level) markers are no longer clustered.
        /// </summary>
        public int ZoomlevelClusterStop { get; } = 15;

        /// <summary>
        /// The width of a grid cell in screen pixels, on a map 256 pixels wide at zoom level 0.
        /// </summary>
        public int GridCellPixels { get; } = 64;
    }
}

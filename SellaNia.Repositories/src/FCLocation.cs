namespace SellaNia.Repositories
{
    /// <summary>
    /// Polygon vertices use X and Y rather than latitude and longitude names.
    /// </summary>
    public class FCLocation
    {
        /// <summary>
        /// Gets or sets the x.
        /// </summary>
        /// <value>The x.</value>
        public double X { get; set; }

        /// <summary>
        /// Gets or sets the y.
        /// </summary>
        /// <value>The y.</value>
        public double Y { get; set; }
    }
}

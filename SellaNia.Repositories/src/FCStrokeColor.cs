using Newtonsoft.Json;

namespace SellaNia.Repositories
{
    /// <summary>
    /// This has the same a, r, g, b JSON shape as FCFillColor but is a separate type, so the two
    /// must be changed together.
    /// </summary>
    public class FCStrokeColor
    {
        /// <summary>
        /// Gets or sets the a color.
        /// </summary>
        /// <value>The a color.</value>
        [JsonProperty("a")]
        public int aColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the b.
        /// </summary>
        /// <value>The color of the b.</value>
        [JsonProperty("b")]
        public int bColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the g.
        /// </summary>
        /// <value>The color of the g.</value>
        [JsonProperty("g")]
        public int gColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the r.
        /// </summary>
        /// <value>The color of the r.</value>
        [JsonProperty("r")]
        public int rColor { get; set; }
    }
}

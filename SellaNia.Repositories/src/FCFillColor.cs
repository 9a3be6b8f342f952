/*
 * Holds a fill colour as four integer channels, which the JsonProperty attributes map to the short
 * JSON keys a, b, g and r.
 */
using Newtonsoft.Json;

namespace SellaNia.Repositories
{
    public class FCFillColor
    {
        [JsonProperty("a")]
        public int aColor { get; set; }

        [JsonProperty("b")]
        public int bColor { get; set; }

        [JsonProperty("g")]
        public int gColor { get; set; }

        [JsonProperty("r")]
        public int rColor { get; set; }
    }
}

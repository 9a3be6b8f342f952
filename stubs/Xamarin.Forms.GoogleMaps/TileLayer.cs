// Stand-in for Xamarin.Forms.GoogleMaps' TileLayer: a layer of square images over the map. Nothing
// is drawn here, so no tile is asked for.
using System;
using System.Threading.Tasks;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class TileLayer
    {
        /// <summary>A layer whose tiles come from the given function, called with (x, y, zoom).</summary>
        public static TileLayer FromAsyncImage(Func<int, int, int, Task<byte[]>> asyncTileImageFunc, int tileSize = 256) => new TileLayer();
    }
}

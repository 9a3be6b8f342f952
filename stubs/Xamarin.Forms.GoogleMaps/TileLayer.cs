// Stand-in for Xamarin.Forms.GoogleMaps' TileLayer: a layer of square images over the map.
using System;
using System.Threading.Tasks;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class TileLayer
    {
        TileLayer(Func<int, int, int, Task<byte[]>> asyncTileImageFunc, int tileSize)
        {
            AsyncTileImageFunc = asyncTileImageFunc;
            TileSize = tileSize;
        }

        /// <summary>Gives the image of the tile at (x, y, zoom).</summary>
        public Func<int, int, int, Task<byte[]>> AsyncTileImageFunc { get; }

        /// <summary>The side of a tile, in pixels.</summary>
        public int TileSize { get; }

        /// <summary>A layer whose tiles come from the given function, called with (x, y, zoom).</summary>
        public static TileLayer FromAsyncImage(Func<int, int, int, Task<byte[]>> asyncTileImageFunc, int tileSize = 256)
        {
            return new TileLayer(asyncTileImageFunc ?? throw new ArgumentNullException(nameof(asyncTileImageFunc)), tileSize);
        }
    }
}

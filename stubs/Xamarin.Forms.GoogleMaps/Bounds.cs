// Stand-in for Xamarin.Forms.GoogleMaps' Bounds: a rectangle of the map given by two corners.
namespace Xamarin.Forms.GoogleMaps
{
    public sealed class Bounds
    {
        /// <summary>The corners are kept as given; the south-west one comes first.</summary>
        public Bounds(Position southWest, Position northEast)
        {
            SouthWest = southWest;
            NorthEast = northEast;
        }

        public Position SouthWest { get; }

        public Position NorthEast { get; }
    }
}

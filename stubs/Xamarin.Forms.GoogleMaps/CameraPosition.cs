// Stand-in for Xamarin.Forms.GoogleMaps' CameraPosition: where the map's camera looks from.
namespace Xamarin.Forms.GoogleMaps
{
    public sealed class CameraPosition
    {
        /// <summary>
        /// The point at the centre of the view, the zoom level (each step doubles the scale), the
        /// bearing in degrees clockwise from north and the tilt in degrees from straight down.
        /// </summary>
        public CameraPosition(Position target, double zoom, double bearing = 0, double tilt = 0)
        {
            Target = target;
            Zoom = zoom;
            Bearing = bearing;
            Tilt = tilt;
        }

        public Position Target { get; }

        public double Zoom { get; }

        public double Bearing { get; }

        public double Tilt { get; }
    }
}

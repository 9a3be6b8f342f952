// Stand-in for Xamarin.Forms.GoogleMaps' CameraPosition: where the map's camera looks from.
namespace Xamarin.Forms.GoogleMaps
{
    public sealed class CameraPosition
    {
        /// <summary>The point at the centre of the view and the zoom level (each step doubles the scale).</summary>
        public CameraPosition(Position target, double zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        public Position Target { get; }

        public double Zoom { get; }

        /// <summary>Degrees clockwise from north; no gesture turns the map here, so always 0.</summary>
        public double Bearing => 0;
    }
}

// Stand-in for Xamarin.Forms.GoogleMaps' Pin: a marker on the map.
namespace Xamarin.Forms.GoogleMaps
{
    public class Pin
    {
        public string Label { get; set; }

        public Position Position { get; set; }

        /// <summary>Without an icon the map's default marker is meant.</summary>
        public BitmapDescriptor Icon { get; set; }

        public bool IsVisible { get; set; } = true;

        /// <summary>Pins with a higher z-index are drawn over those with a lower one.</summary>
        public int ZIndex { get; set; }

        /// <summary>Degrees clockwise.</summary>
        public float Rotation { get; set; }

        /// <summary>The point of the icon that sits on the position, as fractions of its width and height.</summary>
        public Point Anchor { get; set; } = new Point(0.5, 1);

        /// <summary>Whatever the app keeps with the pin.</summary>
        public object Tag { get; set; }

        /// <summary>
        /// The map's own marker for this pin: set by the map once the pin is on a map that has
        /// loaded, and cleared when the pin leaves the map. Here the marker is the map itself.
        /// </summary>
        public object NativeObject { get; internal set; }
    }
}

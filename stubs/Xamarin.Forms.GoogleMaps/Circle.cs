// Stand-in for Xamarin.Forms.GoogleMaps' Circle: a circle drawn on the map.
namespace Xamarin.Forms.GoogleMaps
{
    public class Circle
    {
        public Position Center { get; set; }

        public Distance Radius { get; set; }

        public Color StrokeColor { get; set; } = Color.Black;

        public float StrokeWidth { get; set; } = 1f;

        public Color FillColor { get; set; } = Color.Transparent;

        public int ZIndex { get; set; }

        public object Tag { get; set; }
    }
}

/*
 * Describes a changed map item: whether it is an asset and a pin, both true by default. It holds
 * pin icon bytes and position, or a polygon or polyline with bounds.
 */
using Xamarin.Forms.GoogleMaps;

namespace SellaNia.Models
{
    public class AssetPoiItemChangedEventArgs
    {
        public bool IsAsset { get; set; } = true;
        public bool IsPin { get; set; } = true;
        public byte[] PinIcon { get; set; }
        public double PinLatitude { get; set; }
        public double PinLongitude { get; set; }
        public Polygon PolygonItem { get; set; }
        public Polyline PolylineItem { get; set; }
        public Bounds PolyItemBounds { get; set; }
    }
}

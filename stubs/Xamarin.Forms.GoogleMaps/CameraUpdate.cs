// Stand-in for Xamarin.Forms.GoogleMaps' CameraUpdate, CameraUpdateFactory and the XAML converter
// that reads a camera update from "latitude, longitude, zoom".
using System;
using System.Globalization;

namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// A camera move to apply to a map: either to a given camera position, or to whatever
    /// position shows the given bounds with the given padding (worked out by the map, which
    /// knows its size).
    /// </summary>
    [TypeConverter(typeof(CameraUpdateConverter))]
    public sealed class CameraUpdate
    {
        internal CameraUpdate(CameraPosition cameraPosition)
        {
            CameraPosition = cameraPosition;
        }

        internal CameraUpdate(Bounds bounds, int padding)
        {
            Bounds = bounds;
            Padding = padding;
        }

        internal CameraPosition CameraPosition { get; }

        internal Bounds Bounds { get; }

        internal int Padding { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition)
        {
            return new CameraUpdate(cameraPosition ?? throw new ArgumentNullException(nameof(cameraPosition)));
        }

        /// <summary>Fits the bounds into the map, leaving padding (in device-independent units) on every side.</summary>
        public static CameraUpdate NewBounds(Bounds bounds, int padding)
        {
            return new CameraUpdate(bounds ?? throw new ArgumentNullException(nameof(bounds)), padding);
        }
    }

    /// <summary>Reads "latitude, longitude, zoom" (invariant numbers) as a move to that camera position.</summary>
    public sealed class CameraUpdateConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var parts = value?.Split(',');
            if (parts == null || parts.Length != 3)
            {
                throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(CameraUpdate)}: expected \"latitude, longitude, zoom\".");
            }
            var numbers = new double[3];
            for (var i = 0; i < 3; i++)
            {
                numbers[i] = double.Parse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            return CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(numbers[0], numbers[1]), numbers[2]));
        }
    }
}

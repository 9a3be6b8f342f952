// Stand-in for Xamarin.Forms.GoogleMaps' Distance: a length on the map, kept in meters.
namespace Xamarin.Forms.GoogleMaps
{
    public struct Distance
    {
        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public static Distance FromMeters(double meters)
        {
            return new Distance(meters);
        }
    }
}

// Stand-in for Xamarin.Forms.GoogleMaps' MapSpan: the part of the map a camera shows.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class MapSpan
    {
        const double MetersPerDegreeAtEquator = 6378137 * Math.PI / 180;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }

        /// <summary>The height of the span, in degrees of latitude.</summary>
        public double LatitudeDegrees { get; }

        /// <summary>The width of the span, in degrees of longitude.</summary>
        public double LongitudeDegrees { get; }

        /// <summary>
        /// The distance from the centre to the nearer edge: half the height or half the width,
        /// whichever is shorter on the ground (a degree of longitude shrinks with the cosine of
        /// the latitude).
        /// </summary>
        public Distance Radius
        {
            get
            {
                var halfHeight = LatitudeDegrees / 2 * MetersPerDegreeAtEquator;
                var halfWidth = LongitudeDegrees / 2 * MetersPerDegreeAtEquator * Math.Cos(Center.Latitude * Math.PI / 180);
                return new Distance(Math.Min(halfHeight, halfWidth));
            }
        }
    }
}

/*
 * Holds a latitude and longitude pair as doubles, used as a snapshot's GPS position.
 */
namespace SellaNia.Repositories
{
    public class GpsPosition
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}

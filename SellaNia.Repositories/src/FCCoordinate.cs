/*
 * Holds one latitude and longitude pair as doubles, used in geofence coordinate lists.
 */
namespace SellaNia.Repositories
{
    public class FCCoordinate
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}

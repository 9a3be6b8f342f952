namespace ZENLANIX
{
    /// <summary>
    /// A point on the map in degrees; no range check, so callers may use (0, 0) as "unset".
    /// </summary>
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }
}

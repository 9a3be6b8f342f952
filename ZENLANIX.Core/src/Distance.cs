namespace ZENLANIX
{
    /// <summary>
    /// A length kept in kilometres; TotalMiles converts with the international mile (1.609344 km).
    /// </summary>
    public struct Distance
    {
        const double KilometersPerMile = 1.609344;

        readonly double _kilometers;

        Distance(double kilometers)
        {
            _kilometers = kilometers;
        }

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers);

        public double TotalMiles => _kilometers / KilometersPerMile;
    }
}

/*
 * Pairs a point-of-interest description with its positions, both read-only after construction.
 */
namespace SellaNia.Services.MapData
{
    public class PoiData
    {
        public PoiData(string description, ZENLANIX.Position[] points)
        {
            Description = description;
            // Keeps the caller's array reference, so later element changes show through.
            Points = points;
        }

        public string Description { get; }
        public ZENLANIX.Position[] Points { get; }
    }
}

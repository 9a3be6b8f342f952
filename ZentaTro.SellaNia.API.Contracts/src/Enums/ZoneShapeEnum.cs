/*
 * Zone shapes for POI geodata, numbered 1 to 3, so 0 matches no name.
 */
namespace ZentaTro.SellaNia.API.Contracts.Enums
{
    public enum ZoneShapeEnum
    {
        Polygon = 1,
        PolyLine,
        Circle,
    }
}

/*
 * Adds raw image bytes to a map item and inherits all its other fields.
 */
namespace SellaNia.Data.DataObjects
{
    public class MapItemDetailDbo : MapItemDbo
    {
        public byte[] ImageStream { get; set; }
    }
}

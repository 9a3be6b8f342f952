/*
 * Carries one map item record in a public field.
 */
using SellaNia.Data.DataObjects;

namespace SellaNia.Models
{
    public class NewPoiNavArgs
    {
        public MapItemDbo mapItem;
    }
}

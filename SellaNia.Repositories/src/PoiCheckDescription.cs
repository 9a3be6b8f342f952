/*
 * Wraps a single description string in its own object.
 */
namespace SellaNia.Repositories
{
    public class PoiCheckDescription
    {
        public string Description { get; set; }
    }
}

/*
 * A plain pair of settable key and value strings.
 */
namespace SellaNia.Models
{
    public class BaseSimpleJsonModel
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}

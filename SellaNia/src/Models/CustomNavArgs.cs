/*
 * Declares an empty class with no members or behaviour.
 */
namespace SellaNia.Models
{
    public class CustomNavArgs
    {
    }
}

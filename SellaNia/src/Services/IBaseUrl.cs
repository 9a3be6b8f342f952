/*
 * Single-method contract that returns a base URL string.
 */
namespace SellaNia.Services
{
    public interface IBaseUrl
    {
        string Get();
    }
}

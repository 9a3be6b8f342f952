/*
 * Holds two URL strings. Unlike the classes around it, it has no DataContract attribute.
 */
namespace ZentaTro.SellaNia.API.Contracts
{
    public class RedirectResult
    {
        public string BaseUrl { get; set; }
        public string WebRedirectUrl { get; set; }
    }
}

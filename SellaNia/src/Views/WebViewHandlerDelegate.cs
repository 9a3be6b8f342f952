/*
 * Mutable holder pairing a URI with a cancel flag.
 */
namespace SellaNia.Views
{
    public class WebViewHandlerDelegate
    {
        public WebViewHandlerDelegate() { }

        public string Uri { get; set; }

        public bool Cancel { get; set; }
    }
}

/*
 * Routing effect resolved through the platform effect registered as SellaNia.ViewBlurEffect.
 */
using Xamarin.Forms;

namespace Xamarin.Toolkit.BlurEffect
{
    public class ViewBlurEffect : RoutingEffect
    {
        public ViewBlurEffect() : base("SellaNia.ViewBlurEffect")
        {
        }
    }
}

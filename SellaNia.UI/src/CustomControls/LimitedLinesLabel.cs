/*
 * A Label subclass with an empty constructor and no added members.
 */
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
    public class LimitedLinesLabel : Label
    {
        public LimitedLinesLabel()
        {
        }
    }
}

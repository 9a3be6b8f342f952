/*
 * A ViewCell subclass with an empty constructor and nothing else added.
 */
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
    public class CustomViewCell : ViewCell
    {
        public CustomViewCell()
        {
        }
    }
}

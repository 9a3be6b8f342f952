/*
 * A ViewCell subclass with an empty constructor and no members of its own.
 */
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
    public class CustomHighlightViewCell : ViewCell
    {
        public CustomHighlightViewCell()
        {
        }
    }
}

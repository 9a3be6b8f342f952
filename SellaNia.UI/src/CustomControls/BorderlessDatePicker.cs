/*
 * Declares a DatePicker subtype that adds no members of its own.
 */
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
    public class BorderlessDatePicker : DatePicker
    {
    }
}

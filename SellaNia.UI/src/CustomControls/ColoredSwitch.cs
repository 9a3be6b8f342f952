/*
 * Declares a Switch subtype that adds no members of its own.
 */
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
    public class ColoredSwitch : Switch
    {
    }
}

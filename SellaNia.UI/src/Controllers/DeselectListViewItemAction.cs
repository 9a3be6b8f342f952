/*
 * Trigger action that clears the list view's selected item whenever the trigger fires.
 */
using Xamarin.Forms;

namespace SellaNia.UI.Controllers
{
    public class DeselectListViewItemAction : TriggerAction<ListView>
    {
        protected override void Invoke(ListView sender)
        {
            sender.SelectedItem = null;
        }
    }
}

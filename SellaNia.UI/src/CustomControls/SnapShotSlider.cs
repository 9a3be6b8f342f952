/*
 * Closes CoreSlider over FCAssetSnapshot and adds nothing else.
 */
using SellaNia.Models;
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
	public class SnapshotSlider : CoreSlider<FCAssetSnapshot>
	{
		public SnapshotSlider()
		{
		}
	}
}

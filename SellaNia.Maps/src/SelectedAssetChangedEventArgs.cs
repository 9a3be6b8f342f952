/*
 * Carries the selected marker's map item to event handlers.
 */
using SellaNia.Data.DataObjects;

namespace SellaNia.Maps
{
	public class SelectedAssetChangedEventArgs
	{
		public MapItemDbo SelectedMarker { get; set; }
	}
}

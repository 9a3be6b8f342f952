/*
 * Carries the new ViewPort to handlers of viewport change events.
 */
namespace SellaNia.Maps
{
	public class ViewPortChangedEventArgs
	{
		public ViewPort ViewPort { get; set; }
	}
}

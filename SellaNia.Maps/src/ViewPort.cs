/*
 * Holds a fixed map view: north-west and south-east corners plus zoom.
 */
using System;
using ZENLANIX;

namespace SellaNia.Maps
{
	public class ViewPort
	{
		public ViewPort(Position nwBound, Position seBound, double zoom)
		{
			NorthWestBound = nwBound;
			SouthEastBound = seBound;
			ZoomLevel = zoom;
		}

		public ViewPort()
		{
            NorthWestBound = new Position(0, 0);
			SouthEastBound = new Position(0, 0);
			ZoomLevel = 0;
		}

		/// <summary>
		/// Checks each corner coordinate in turn, then zoom, using exact double equality; the first
		/// mismatch falls through to false. This overload is separate from object.Equals.
		/// </summary>
		public bool Equals(ViewPort viewPort)
		{
			if (NorthWestBound.Latitude.Equals(viewPort.NorthWestBound.Latitude))
			{
				if (NorthWestBound.Longitude.Equals(viewPort.NorthWestBound.Longitude))
				{
					if (SouthEastBound.Latitude.Equals(viewPort.SouthEastBound.Latitude))
					{
						if (SouthEastBound.Longitude.Equals(viewPort.SouthEastBound.Longitude))
						{
							return ZoomLevel.Equals(viewPort.ZoomLevel);
						}
					}
				}
			}
			return false;
		}

		public Position NorthWestBound { get; }

		public Position SouthEastBound { get; }

		public double ZoomLevel { get; }
	}
}

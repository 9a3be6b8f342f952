namespace SellaNia.Maps
{
	/// <summary>
	/// Values are explicit and not contiguous, so any stored or exchanged numbers must keep these
	/// exact values.
	/// </summary>
	public enum MarkerType
	{
		Cluster = -1,
		Asset = 2,
		PointPOI = 4,
		ShapePOI = 5,
		LocationPin = 6,
		// The names the view models and the map control use for the same values.
		CLUSTER = Cluster, ASSET = Asset, POI = PointPOI, Poi = PointPOI, BUFFER = ShapePOI, LOCATION_PIN = LocationPin
	}

}

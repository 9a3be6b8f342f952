// Stand-in for Xamarin.Forms.GoogleMaps' MapType: which base map the view shows.
namespace Xamarin.Forms.GoogleMaps
{
    public enum MapType
    {
        /// <summary>The road map.</summary>
        Street,

        /// <summary>Satellite imagery with roads and labels over it.</summary>
        Hybrid
    }
}

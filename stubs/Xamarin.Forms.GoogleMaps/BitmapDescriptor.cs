// Stand-in for Xamarin.Forms.GoogleMaps' BitmapDescriptor and BitmapDescriptorFactory: the image
// of a marker. Nothing is drawn here, so the image is not kept.
using System.IO;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class BitmapDescriptor
    {
    }

    public static class BitmapDescriptorFactory
    {
        /// <summary>The marker image in the stream (under the id, when given).</summary>
        public static BitmapDescriptor FromStream(Stream stream, string id = null) => new BitmapDescriptor();
    }
}

// Stand-in for Xamarin.Forms.GoogleMaps' BitmapDescriptor and BitmapDescriptorFactory: the image
// of a marker.
using System;
using System.IO;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class BitmapDescriptor
    {
        internal BitmapDescriptor(string id, Stream stream)
        {
            Id = id;
            Stream = stream;
        }

        public string Id { get; }

        /// <summary>The image bytes, from the start.</summary>
        public Stream Stream { get; }
    }

    public static class BitmapDescriptorFactory
    {
        /// <summary>
        /// The stream holds the whole image: it is copied from its start (when it can seek), so the
        /// image stays whole whatever happens to the caller's stream afterwards. Without an id, a
        /// new one is made.
        /// </summary>
        public static BitmapDescriptor FromStream(Stream stream, string id = null)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            return new BitmapDescriptor(id ?? Guid.NewGuid().ToString(), copy);
        }
    }
}

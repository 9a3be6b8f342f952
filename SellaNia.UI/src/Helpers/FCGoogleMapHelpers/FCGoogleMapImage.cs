/*
 * Scales the bytes through ImageService and wraps the result in a MemoryStream, returning null for
 * null or empty input or an empty scaled result.
 */
using System;
using System.IO;
using System.Linq;

namespace SellaNia.UI.Helpers.FCGoogleMapHelpers
{
    public static class FCGoogleMapImage
    {
        public static Stream ResizeImage(this byte[] myByteArray, ImageService imageService)
        {
            Stream stream = null;
            if (myByteArray != null && myByteArray.Count() > 0)
            {
                var scaledData = myByteArray.Length > 0 ? imageService.ScaleTheImage(myByteArray, 1, 1, true) : new byte[] { };
                stream = scaledData.Length > 0 ? new MemoryStream(scaledData) : null;
            }

            return stream;
        }
    }
}

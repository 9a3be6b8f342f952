/*
 * Builds a contact image. A null or empty picture falls back to the bundled avatar file; otherwise
 * the bytes are read through a new memory stream each time the image loads.
 */
using System.IO;
using ZentaTro.SellaNia.API.Contracts;
using Xamarin.Forms;

namespace SellaNia.Utils.UtilsHelpers
{
    public static class ResourceHelper
    {
        public static ImageSource GetImageFromContactInfo(ResourceContactInfo contactInfo)
        {
            if (contactInfo?.Picture == null)
                return  ImageSource.FromFile("ic_contact_avatar");

            if (contactInfo?.Picture?.Length == 0)
                return ImageSource.FromFile("ic_contact_avatar");

            return ImageSource.FromStream(() => new MemoryStream(contactInfo.Picture));
        }
    }
}

/*
 * Declares asynchronous image storage keyed by image name plus folder name, saving raw bytes and
 * reading back bytes or an ImageSource.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SellaNia.Services
{
    public interface IImageCacheService
    {
        Task SaveImage(string imageName, byte[] imageData, string folderName);
        Task<ImageSource> GetImageSource(string imageName, string folderName);
        Task<byte[]> GetImageData(string imageName, string folderName);
    }
}

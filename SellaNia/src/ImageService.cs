/*
 * Contract for image operations on raw bytes or a file path. It can resize to a width and height,
 * scale by factors, or draw a text label, which comes back as a stream.
 */
using System.IO;

namespace SellaNia
{
    public interface ImageService
    {
        byte[] ResizeTheImage(byte[] imageData, float width, float height);
        byte[] ResizeTheImage(string imagePath, float width, float height);
        byte[] ScaleTheImage(byte[] imageData, double widthScale = 1, double heightScale = 1, bool isNativeScale = false);
        byte[] ScaleTheImage(string imagePath, double widthScale = 1, double heightScale = 1, bool isNativeScale = false);
        Stream AddLabelToImage(byte[] imageData, string labelText);
    }
}

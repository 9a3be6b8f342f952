// Stand-in for ImageCircle's CircleImage: an image that a device renderer crops to a circle. Here
// it is a plain Forms Image.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}

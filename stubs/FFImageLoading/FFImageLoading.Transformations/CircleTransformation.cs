// Stand-in for FFImageLoading.Transformations' CircleTransformation: crops an image to a circle.
// Nothing is drawn here; the transformation only names what a loaded image would get.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
    }
}

// Stand-in for FFImageLoading's FFImageLoading.Work.ITransformation: a change applied to an image
// as it is loaded. No image is loaded here, so nothing calls a transformation.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}

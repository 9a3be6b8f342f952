// Stand-in for FFImageLoading.Forms.Platform's CachedImageRenderer (the Android renderer of
// CachedImage): only its start-up call. Nothing draws here, so there is no renderer to register.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        /// <summary>Registers the renderer on a device (optionally the fast one); here there is none to register.</summary>
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}

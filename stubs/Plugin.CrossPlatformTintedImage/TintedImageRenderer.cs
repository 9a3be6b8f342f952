// Stand-in for Plugin.CrossPlatformTintedImage's Android renderer: only its start-up call. Nothing
// draws here, so there is no renderer to register.
namespace Plugin.CrossPlatformTintedImage.Android
{
    public static class TintedImageRenderer
    {
        /// <summary>Registers the renderer on a device; here there is none to register.</summary>
        public static void Init()
        {
        }
    }
}

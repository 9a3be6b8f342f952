// Stand-in for ImageCircle's Android renderer (ImageCircle.Forms.Plugin.Droid): only its start-up
// call. Nothing draws here, so there is no renderer to register.
namespace ImageCircle.Forms.Plugin.Droid
{
    public static class ImageCircleRenderer
    {
        /// <summary>Registers the renderer on a device; here there is none to register.</summary>
        public static void Init()
        {
        }
    }
}

// Stand-in for ZXing.Net.Mobile.Forms.Android's Platform: only its start-up call. There is no
// camera view renderer to register here.
namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        /// <summary>Registers the scanner view's renderer on a device; here there is none to register.</summary>
        public static void Init()
        {
        }
    }
}

// Stand-in for FormsPlugin.Iconize's Android start-up (FormsPlugin.Iconize.Droid.IconControls).
// Nothing draws here, so there are no icon renderers to register.
namespace FormsPlugin.Iconize.Droid
{
    public static class IconControls
    {
        /// <summary>Registers the icon renderers for the given toolbar and tab layouts on a device; here there are none.</summary>
        public static void Init(int toolbarResourceId, int tabLayoutResourceId)
        {
        }
    }
}

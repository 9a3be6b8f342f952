// Stand-in for Plugin.Iconize's Iconize: where the app registers its icon font modules. Nothing
// draws icons here, so a module goes nowhere.
namespace Plugin.Iconize
{
    public static class Iconize
    {
        /// <summary>Registers an icon font module.</summary>
        public static void With(IIconModule module)
        {
        }
    }
}

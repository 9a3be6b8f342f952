// Stand-in for Plugin.Iconize.Material's MaterialModule: the Material Design icon font.
namespace Plugin.Iconize.Fonts
{
    public class MaterialModule : IIconModule
    {
    }
}

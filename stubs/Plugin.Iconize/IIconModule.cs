// Stand-in for Plugin.Iconize's IIconModule: an icon font the app can register.
namespace Plugin.Iconize
{
    public interface IIconModule
    {
    }
}

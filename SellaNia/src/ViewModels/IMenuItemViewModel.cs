namespace SellaNia.ViewModels
{
    /// <summary>
    /// Marks the view models of the screens the side menu opens as a root (map, dashboard,
    /// settings, help): back from one of them returns to the map rather than popping.
    /// </summary>
    public interface IMenuItemViewModel
    {
    }
}

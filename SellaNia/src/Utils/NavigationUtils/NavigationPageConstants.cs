/*
 * Holds the type-name string that identifies the devices list page.
 */
namespace SellaNia.Utils.NavigationUtils
{
    public static class NavigationPageConstants
    {
        public static string DevicesListPage = "SellaNia.UI.Pages.DevicesListPage";
    }
}

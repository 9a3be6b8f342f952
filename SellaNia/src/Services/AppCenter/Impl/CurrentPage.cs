using System.Linq;
using Xamarin.Forms;

namespace SellaNia.Services.AppCenter.Impl
{
    public partial class AppCenterServices
    {
        /// <summary>
        /// The type name of the screen the user sees, for the crash properties: the top modal page
        /// if any, else the main page, going down through the menu's detail page and the top of a
        /// navigation stack. Empty before the app has a main page.
        /// </summary>
        internal static string GetCurrentPage()
        {
            var page = Application.Current?.MainPage;
            page = page?.Navigation.ModalStack.LastOrDefault() ?? page;
            while (page is MasterDetailPage || page is NavigationPage)
            {
                page = page is MasterDetailPage masterDetail ? masterDetail.Detail : ((NavigationPage)page).CurrentPage;
            }
            return page?.GetType().Name ?? string.Empty;
        }
    }

    public partial class EmptyAppCenterService
    {
        /// <summary>The same screen name as the real service reports.</summary>
        private static string GetCurrentPage() => AppCenterServices.GetCurrentPage();
    }
}

/*
 * Holds paging numbers as static, changeable fields: thirty elements per page and a threshold of
 * two remaining elements.
 */
namespace SellaNia.Utils.BreadcrumbTrailUtils
{
    public class BreadcrumbTrailConstants
    {
        public BreadcrumbTrailConstants()
        {
        }
        public static int PageElementsCount = 30;
        // remaining elements count
        public static int ElementsCountBeforeLoading = 2;
    }
}

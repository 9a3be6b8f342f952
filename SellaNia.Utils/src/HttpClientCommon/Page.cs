using System.Collections.Generic;

namespace SellaNia.Utils.HttpClientCommon
{
    /// <summary>
    /// A page of a paged list as the service sends it: the items of the page and the total count
    /// over all pages.
    /// </summary>
    public class Page<T>
    {
        public List<T> items { get; set; }

        public int totalCount { get; set; }
    }
}

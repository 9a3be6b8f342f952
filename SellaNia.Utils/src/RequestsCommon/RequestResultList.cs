using System.Collections.Generic;

namespace SellaNia.Utils.RequestsCommon
{
    /// <summary>
    /// One page of a list request: the items (an empty list until set), whether the request was
    /// cancelled, and the server's total across all pages where it gives one.
    /// </summary>
    public class RequestResultList<T>
    {
        public List<T> Data { get; set; } = new List<T>();

        public bool IsCanceled { get; set; }

        public int EleCount { get; set; }
    }
}

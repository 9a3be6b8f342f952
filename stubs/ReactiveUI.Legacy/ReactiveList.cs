// Stand-in for ReactiveUI.Legacy's ReactiveList<T> (dropped from later ReactiveUI): a list that
// tells its bindings about every change, with AddRange.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ReactiveUI.Legacy
{
    public class ReactiveList<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                Add(item);
        }
    }
}

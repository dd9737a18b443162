/*
 * Keeps a List<T> in order by inserting each item where BinarySearch points; ~i turns a miss into
 * its insertion index, e.g. -3 becomes 2.
 */
using System.Collections.Generic;

namespace PririVio.Common
{
    public class SortedList<T> : List<T>
    {
        public void Add(T item)
        {
            int i = BinarySearch(item);
            if (i < 0)
                i = ~i;
            Insert(i, item);
        }
        public void ModifySorted(T item,int index)
        {
            RemoveAt(index);
            int i = BinarySearch(item);
            if (i < 0)
                i = ~i;
            Insert(i, item);
        }
    }
}

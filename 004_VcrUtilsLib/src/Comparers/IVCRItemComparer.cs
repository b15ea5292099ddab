/*
 * An equality comparer that adds GetSameItem, which takes a collection and an item and returns a
 * T.
 */
using System.Collections.Generic;

namespace VcrUtilsLib.Comparers
{
    public interface IVCRItemComparer<T> : IEqualityComparer<T>
    {
        T GetSameItem(ICollection<T> originalCollection, T item);
    }
}

/*
 * Declares a collection of weighted items that can be added, removed, cleared, enumerated and
 * drawn one at a time through Get.
 */
using System.Collections.Generic;

namespace Galralio.Base.Utils
{
    public interface IProbabilityMap<T>
    {
        void Add(T t, int weight);
        void Add(T t);
        void Remove(T t);
        void Clear();

        T Get();
        IEnumerable<T> Values { get; }
    }
}

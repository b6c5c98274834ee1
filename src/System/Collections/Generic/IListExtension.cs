using System.Collections.Generic;

namespace System.Collections.Generic
{
    /// <summary>
    /// Contains useful extension methods for <see cref="IList{T}"/> type
    /// </summary>
    public static class IListExtension
    {
        /// <summary>
        /// Sorts específied list.
        /// </summary>
        /// <typeparam name="T">The type of the elements in the list.</typeparam>
        /// <param name="list">The list to be sorted.</param>
        /// <param name="comparer">The <see cref="IComparer{T}"/> instance to be used for sorting.</param>
        /// <remarks>
        /// This method perform stable insersion sort on the list.
        /// </remarks>
        /// <seealso cref="InsertionSort{T}(IList{T},Comparison{T})"/>
        public static void InsertionSort<T>(this IList<T> list, IComparer<T> comparer)
        {
            // Delegates to the Comparison overload; a null comparer throws before that overload's
            // checks run.
            list.InsertionSort(comparer.Compare);
        }

        /// <summary>
        /// Sorts specified list by the elements' own <see cref="IComparable{T}"/> order.
        /// </summary>
        public static void InsertionSort<T>(this IList<T> list) where T : IComparable<T>
        {
            list.InsertionSort(Comparer<T>.Default);
        }

        /// <summary>
        /// Sorts específied list.
        /// </summary>
        /// <typeparam name="T">The type of the elements in the list.</typeparam>
        /// <param name="list">The list to be sorted.</param>
        /// <param name="comparison">The <see cref="Comparison{T}"/> instance to be used for sorting.</param>
        /// <exception cref="ArgumentNullException"><paramref name="list"/> is <see langword="null"/> or
        /// <paramref name="comparison"/> is <see langword="null"/>.</exception>
        /// <remarks>
        /// This method perform stable insersion sort on the list.
        /// </remarks>
        public static void InsertionSort<T>(this IList<T> list, Comparison<T> comparison)
        {
            if (list == null)
                throw new ArgumentNullException("list");
            if (comparison == null)
                throw new ArgumentNullException("comparison");
            var count = list.Count;
            for (int i = 1; i < count; i++)
            {
                var item = list[i];
                int j = i - 1;
                // The comparison must be strictly greater than zero, so equal items never pass
                // each other, which keeps the sort stable.
                while (j >= 0 && comparison(list[j], item) > 0)
                {
                    list[j + 1] = list[j];
                    j--;
                }
                list[j + 1] = item;
            }
        }
    }
}

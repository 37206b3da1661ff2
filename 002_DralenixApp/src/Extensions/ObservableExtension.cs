using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Dralenix.App.Extensions
{
    /// <summary>
    /// Observable extensions.
    /// </summary>
    public static class ObservableExtension
    {
        /// <summary>
        /// Extension method to convert any IEnumerable to an ObservableCollection.
        /// </summary>
        /// <typeparam name="T">Object type.</typeparam>
        /// <param name="source">The items.</param>
        /// <returns>ObservableCollection&lt;T&gt;.</returns>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            // Items are added one by one in source order. A null source throws when it is
            // enumerated.
            var coll = new ObservableCollection<T>();
            foreach (var item in source)
            {
                coll.Add(item);
            }
            return coll;
        }

        /// <summary>
        /// Adds the range to <see cref="ObservableCollection{T}"/>
        /// </summary>
        /// <typeparam name="T">Object type.</typeparam>
        /// <param name="me">The collection.</param>
        /// <param name="source">The items.</param>
        /// <returns>The collection.</returns>
        public static ObservableCollection<T> AddRange<T>(this ObservableCollection<T> me, IEnumerable<T> source)
        {
            // Each item raises its own CollectionChanged event, with no single batch notification.
            foreach (var item in source)
                me.Add(item);

            // Returns the same instance so calls can be chained.
            return me;
        }
    }
}

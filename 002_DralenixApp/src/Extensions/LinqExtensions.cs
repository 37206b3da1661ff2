using System;
using System.Collections.Generic;
using System.Linq;

namespace Dralenix.App.Extensions
{
    /// <summary>
    /// Extensions for the Linq library.
    /// </summary>
    public static class LinqExtensions
    {
        /// <summary>
        /// Filter out duplicates based on some property.   Uses a <see cref="GeneralPropertyComparer{T,TKey}"/> to decide on equality.
        /// </summary>
        /// <typeparam name="T">Type of object</typeparam>
        /// <typeparam name="TKey">Type of field used for distinct</typeparam>
        /// <param name="items">The items.</param>
        /// <param name="property">The property.</param>
        /// <returns></returns>
        public static IEnumerable<T> DistinctByProperty<T, TKey>
          (this IEnumerable<T> items, Func<T, TKey> property)
        {
          // Evaluation is deferred. The key selector runs only when the result is enumerated, and
          // the first item for each key is kept in source order.
          var comparer = new GeneralPropertyComparer<T, TKey>(property);
          return items.Distinct(comparer);
        }
    }

    /// <summary>
    /// A general object comparer.
    /// </summary>
    /// <typeparam name="T">The containing object type</typeparam>
    /// <typeparam name="TKey">The type of the field to compare</typeparam>
    public class GeneralPropertyComparer<T, TKey> : IEqualityComparer<T>
    {
        /// <summary>
        /// Runs for every Equals and GetHashCode call, often several times per item. It should be
        /// cheap and free of side effects.
        /// </summary>
        private Func<T, TKey> expr { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralPropertyComparer{T,TKey}"/> class.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public GeneralPropertyComparer(Func<T, TKey> expr)
        {
          this.expr = expr;
        }

        /// <summary>
        /// Determines whether the specified object instances are considered equal.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns></returns>
        public bool Equals(T left, T right)
        {
          var leftProp = expr.Invoke(left);
          var rightProp = expr.Invoke(right);
          // Two null keys are equal, and a null key never equals a non-null one. The XOR catches
          // the case where exactly one is null.
          if (leftProp == null && rightProp == null)
            return true;
          else if (leftProp == null ^ rightProp == null)
            return false;
          else
            return leftProp.Equals(rightProp);
        }

        /// <summary>
        /// Returns a hash code for a specified object, for the specified type.
        /// </summary>
        /// <param name="obj">The object for which a hash code is to be returned.</param>
        /// <returns>A hash code for the specified object.</returns>
        public int GetHashCode(T obj)
        {
          var prop = expr.Invoke(obj);
          // A null key hashes to 0 to match Equals treating two nulls as equal, because equal keys
          // must give equal hashes.
          return (prop == null) ? 0 : prop.GetHashCode();
        }
    }
}

/*
 * Generic async repository contract for classes with a parameterless constructor; lookups take
 * Func delegates, and every repository is IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dralenix.App.Services
{
    public interface IRepository<T> : IDisposable where T : class, new()
    {
        Task<IEnumerable<T>> All();
        Task<IEnumerable<T>> FindAsync(Func<T, bool> predicatepredicate);
        Task<T> Get(Func<T, bool> identifier);
        Task<T> Update(T item);
        Task Delete(T item);
        Task<T> Add(T item);
    }
}

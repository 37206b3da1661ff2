/*
 * Two abstract generic bases that give derived types one settable list, named Items or Objects.
 */
using System.Collections.Generic;

namespace Dralenix.App.Services
{
    public abstract class BasicList<T>
    {
        public List<T> Items { get; set; }
    }

    public abstract class BasicObjectList<T>
    {
        public List<T> Objects { get; set; }
    }
}

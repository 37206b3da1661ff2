using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Dralenix.App.Interfaces;

namespace Dralenix.App.Models
{
    /// <summary>
    /// <see cref="T:System.Collections.ObjectModel.ObservableCollection`1" /> which also supports grouping, for extensibility of the display.
    /// </summary>
    #pragma warning disable CA1036
    #pragma warning disable CA1710
    public abstract class GroupedList<T> : ObservableCollection<T>, IGroupped
    {
        /// <summary>
        /// The heading of the group
        /// </summary>
        /// <value>
        /// The heading.
        /// </value>
        public string Heading { get; set; }
    }

    /// <summary>
    /// List of items, which can contain any object of type <see cref="object" />.
    /// </summary>
    #pragma warning disable CA1036
    public class GroupedItemsList: GroupedList<object>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupedItemsList"/> class.
        /// </summary>
        public GroupedItemsList()
            : base()
        {
        }

        /// <summary>
        /// Builds a filled group. Items are added one at a time, so a listener sees one Add event
        /// per item. A null collection throws when it is enumerated.
        /// </summary>
        public GroupedItemsList(string heading, IEnumerable<object> collection)
            : this()
        {
            // Heading is set before any item is added, so handlers of those Add events can already
            // read it.
            Heading = heading;
            foreach (var item in collection)
                this.Add(item);
        }
    }
}

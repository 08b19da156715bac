using System;

namespace Alvovio.VELMERIX.Reusables.Collections
{
    /// <summary>
    /// Provides data for custom collection events.
    /// </summary>
    public class GenericItemEventArgs<T> : EventArgs
        where T: ICollectionEntry
    {
        /// <summary>
        /// The item is captured at construction and exposed read-only.
        /// </summary>
        private T m_Item;

        /// <summary>
        /// Initializes a new instance of the GenericItemEventArgs class with the specified entry node.
        /// </summary>
        /// <param name="item">The item or node associated with this event.</param>
        public GenericItemEventArgs(T item)
        {
            m_Item = item;
        }

        /// <summary>
        /// Gets the item or node associated with this event.
        /// </summary>
        public T Item
        {
            get { return m_Item; }
        }
    }
}

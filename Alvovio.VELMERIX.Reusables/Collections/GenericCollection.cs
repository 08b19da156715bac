/*
 * Stores named entries of type T in AssociativeCollection's ordered, name-keyed store, using each
 * entry's Name as the key, so any element can be reached by position or by name. Public methods
 * check for null and then call the protected Base methods. Add(T), both AddRange overloads and
 * Insert raise ItemAdded after the store accepts the element, and Remove raises ItemRemoved.
 * Add(object), the index setter and Clear raise neither. No constructor is declared, so the
 * parameterless base constructor sets the comparers, and names match case-insensitively under the
 * invariant culture.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Alvovio.VELMERIX.Reusables.Collections
{
    [CollectionDataContract]
    [Serializable]
    public sealed class GenericCollection<T> : AssociativeCollection 
        where T : ICollectionEntry
    {
        #region Event Handlers

        /// <summary>
        /// Backing delegates for the two events; each is null while nothing is subscribed and is
        /// tested for null before it is raised.
        /// </summary>
        private EventHandler<GenericItemEventArgs<T>> m_ItemAdded;
        private EventHandler<GenericItemEventArgs<T>> m_ItemRemoved;

        internal event EventHandler<GenericItemEventArgs<T>> ItemAdded
        {
            add
            {
                EventHandler<GenericItemEventArgs<T>> eventHandler = m_ItemAdded;
                EventHandler<GenericItemEventArgs<T>> newEventHandler;

                // CompareExchange returns the value it found, and the loop repeats until that
                // equals the snapshot the combined delegate was built from, so a subscription made
                // by another thread in between is not overwritten.
                do
                {
                    newEventHandler = eventHandler;
                    var newEventHandlerDelegate = (EventHandler<GenericItemEventArgs<T>>)System.Delegate.Combine(newEventHandler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref m_ItemAdded, newEventHandlerDelegate, newEventHandler);
                } while ((object)eventHandler != (object)newEventHandler);
            }
            remove
            {
                EventHandler<GenericItemEventArgs<T>> eventHandler = m_ItemAdded;
                EventHandler<GenericItemEventArgs<T>> newEventHandler;

                // Same loop with Delegate.Remove; removing a handler that is not subscribed leaves
                // the delegate unchanged.
                do
                {
                    newEventHandler = eventHandler;
                    var removeEventHandlerDelegate = (EventHandler<GenericItemEventArgs<T>>)System.Delegate.Remove(newEventHandler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref m_ItemAdded, removeEventHandlerDelegate, newEventHandler);
                } while ((object)eventHandler != (object)newEventHandler);
            }
        }

        /// <summary>
        /// Mirrors ItemAdded on m_ItemRemoved with the same compare-and-swap loops; being internal,
        /// only code in this assembly can subscribe.
        /// </summary>
        internal event EventHandler<GenericItemEventArgs<T>> ItemRemoved
        {
            add
            {
                EventHandler<GenericItemEventArgs<T>> eventHandler = m_ItemRemoved;
                EventHandler<GenericItemEventArgs<T>> newEventHandler;

                do
                {
                    newEventHandler = eventHandler;
                    var newEventHandlerDelegate = (EventHandler<GenericItemEventArgs<T>>)System.Delegate.Combine(newEventHandler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref m_ItemRemoved, newEventHandlerDelegate, newEventHandler);
                } while ((object)eventHandler != (object)newEventHandler);
            }
            remove
            {
                EventHandler<GenericItemEventArgs<T>> eventHandler = m_ItemRemoved;
                EventHandler<GenericItemEventArgs<T>> newEventHandler;

                do
                {
                    newEventHandler = eventHandler;
                    var removeEventHandlerDelegate = (EventHandler<GenericItemEventArgs<T>>)System.Delegate.Remove(newEventHandler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref m_ItemRemoved, removeEventHandlerDelegate, newEventHandler);
                } while ((object)eventHandler != (object)newEventHandler);
            }
        }

        #endregion

        #region Properties

        public T this[int index]
        {
            get { return (T) BaseGet(index); }
            // The element at index is removed and the new value reinserted at the same position,
            // so no other element moves, and the version changes twice, which makes open
            // enumerators fail. The value may reuse the Name already at index. With A at 0 and B
            // at 1, setting [1] to an entry named B succeeds, but setting it to one named a
            // throws, because names match case-insensitively and A holds that name. No event is
            // raised.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // A Name that another element holds is refused before the old item is removed, so
                // no element is lost.
                int existingIndex = BaseIndexOf(value.Name);
                if (existingIndex >= 0 && existingIndex != index)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.ElementAlreadyExists, value.Name), "value");
                }

                BaseRemoveAt(index);
                BaseInsert(index, value.Name, value);
            }
        }

        /// <summary>
        /// Looks up through the Hashtable, so the name matches case-insensitively; BaseGet returns
        /// null for an unknown name.
        /// </summary>
        public T this[string name]
        {
            get { return (T) BaseGet(name); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns BaseAdd's index, which equals Count before the call. ItemAdded fires only after
        /// BaseAdd succeeds, so a duplicate or read-only failure raises nothing.
        /// </summary>
        public int Add(T value)
        {
            int result = -1;
            if (value == null)
                throw new ArgumentNullException("value");

            result = BaseAdd(value.Name, value);
            if (m_ItemAdded != null)
            {
                m_ItemAdded(this, new GenericItemEventArgs<T>(value));
            }

            return result;
        }

        /// <summary>
        /// Overrides the base no-op: a null object or one that is not an ICollectionEntry is
        /// dropped silently, and an accepted object raises no ItemAdded.
        /// </summary>
        public override void Add(object obj)
        {
            if (obj == null)
            {
                return;
            }

            var entry = obj as ICollectionEntry;

            if (entry == null)
            {
                return;
            }

            BaseAdd(entry.Name, obj);
        }

        /// <summary>
        /// Every item is checked for null before the first add, so a null anywhere in the array
        /// leaves the collection unchanged.
        /// </summary>
        public void AddRange(T[] value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            for (int i = 0; i < value.Length; i++)
                if (value[i] == null)
                    throw new ArgumentException("value");

            // ItemAdded is raised for each item, as in the other overload; a duplicate name
            // midway leaves earlier items added.
            for (int i = 0; i < value.Length; i++)
            {
                BaseAdd((value[i]).Name, value[i]);
                if (m_ItemAdded != null)
                {
                    m_ItemAdded(this, new GenericItemEventArgs<T>(value[i]));
                }
            }
        }

        /// <summary>
        /// Walks value in order, raising ItemAdded per item; the first duplicate name throws and
        /// leaves the earlier items added.
        /// </summary>
        public void AddRange(GenericCollection<T> value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            foreach (T item in value)
            {
                BaseAdd(item.Name, item);
                if (m_ItemAdded != null)
                {
                    m_ItemAdded(this, new GenericItemEventArgs<T>(item));
                }
            }
        }

        /// <summary>
        /// Matches by Name only, so a different object with an equal name counts as contained.
        /// </summary>
        public bool Contains(T value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            return BaseContains(value.Name);
        }

        public void CopyTo(T[] array, int index)
        {
            if (array == null)
                throw new ArgumentNullException("array");
            // Values get copied automatically, since Value is of type object.
            base.CopyTo(array, index);
        }

        /// <summary>
        /// Returns -1 when no element has the name: the Hashtable is checked first, then positions
        /// are scanned.
        /// </summary>
        public int IndexOf(T value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            return BaseIndexOf(value.Name);
        }

        /// <summary>
        /// BaseInsert accepts index equal to Count, which appends.
        /// </summary>
        public void Insert(int index, T value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            BaseInsert(index, value.Name, value);

            if (m_ItemAdded != null)
            {
                m_ItemAdded(this, new GenericItemEventArgs<T>(value));
            }
        }

        /// <summary>
        /// Removes by Name. ItemRemoved fires after BaseRemove returns even when no element had
        /// that name, and its Item is the argument rather than the stored element.
        /// </summary>
        public void Remove(T value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            BaseRemove(value.Name);

            if (m_ItemRemoved != null)
            {
                m_ItemRemoved(this, new GenericItemEventArgs<T>(value));
            }
        }

        /// <summary>
        /// BaseClear swaps in fresh tables; no ItemRemoved is raised for the dropped elements.
        /// </summary>
        public void Clear()
        {
            BaseClear();
        }
        #endregion

    }
}

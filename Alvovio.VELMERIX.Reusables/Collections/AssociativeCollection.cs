using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Globalization;

namespace Alvovio.VELMERIX.Reusables.Collections
{
	/// <summary>Represents an abstract collection that maintains an ordered 
	///     list of keys and values that are accessible by both key
	///     and index.</summary>
	/// <remarks>An associative collection can contain only one element with a specific key.
	/// Trying to add a second <c>Object</c> with the same key throws an exception.
	/// The keys can be used for direct retrieval.</remarks>
    [CollectionDataContract]
	[Serializable]
    public abstract class AssociativeCollection : ICollection
	{
        /// <summary>Indicates whether the collection is read-only.</summary>
        private bool readOnly;
        /// <summary>Counts all modifying operations.  Used to detect modification during enumeration.</summary>
        private int version;
        /// <summary>Stores key/value pairs.</summary>
        private Hashtable dictionary;
        /// <summary>Stores element order.</summary>
        private ArrayList list;
        /// <summary>Provides object hashcodes, test for equality in dictionary.</summary>
        private IEqualityComparer equalityComparer;
        /// <summary>Compares keys for nonequality in dictionary.</summary>
        private IComparer comparer;

        /// <summary>
        /// The default comparer ignores case, so "Key" and "key" name the same element.
        /// </summary>
        protected AssociativeCollection()
		{
			equalityComparer = StringComparer.Create(CultureInfo.InvariantCulture, true);
            comparer = new CaseInsensitiveComparer(CultureInfo.InvariantCulture);
			// Reset calls BaseClear, which throws if readOnly; at construction readOnly is still
			// false.
			Reset();
		}

		protected AssociativeCollection(int capacity)
		{
			// Unlike the parameterless constructor, this one uses case-sensitive equality and
			// ordering comparers.
			equalityComparer = StringComparer.InvariantCulture;
            comparer = StringComparer.InvariantCulture;
			Reset(capacity);
		}

		protected AssociativeCollection(IEqualityComparer equalityComparer,
			IComparer comparer)
		{
			this.equalityComparer = equalityComparer;
			this.comparer = comparer;
			Reset();
		}

		protected AssociativeCollection(int capacity, IEqualityComparer equalityComparer,
			IComparer comparer)
		{
			this.equalityComparer = equalityComparer;
			this.comparer = comparer;
			Reset(capacity);
		}

        /// <summary>Adds the specified value under the specified name to the collection.</summary>
        /// <param name="name"><c>String</c> key of the value to add to the collection.</param>
        /// <param name="value"><c>Object</c> that is the value to add to the collection.</param>
        /// <returns>Index of the new element.</returns>
        /// <exception cref="System.InvalidOperationException">Collection is read-only.</exception>
        /// <exception cref="System.ArgumentNullException">Either <c>name</c> or <c>value</c> is a null reference (<c>Nothing</c>).</exception>
        /// <exception cref="System.ArgumentException">An element with the specified name already exists in the object.</exception>
		protected int BaseAdd(string name, object value)
		{
			if (readOnly)
				throw new InvalidOperationException(Resource.CollectionReadOnly);
			if (name == null)
				throw new ArgumentNullException("name");
			if (value == null)
				throw new ArgumentNullException("value");
			// Duplicate detection uses the equality comparer passed to the Hashtable, so whether
			// names differing only in case collide depends on the constructor used.
			if (dictionary.Contains(name))
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.ElementAlreadyExists, name), "name");
			// The same entry object goes into both the Hashtable and the ArrayList, so updating
			// Value through either is seen by the other.
			var entry = new AssociativeCollectionEntry(name, value);
			dictionary.Add(name, entry);
            int index = list.Add(entry);
            // Every mutation bumps version, which makes any open enumerator throw on its next
            // call.
            version++;
            return index;
		}

		/// <summary>
		/// Does nothing here; subclasses override it to accept untyped items.
		/// </summary>
		public virtual void Add(object obj)
		{
		}

        /// <summary>Removes all elements from the collection.</summary>
        /// <exception cref="System.InvalidOperationException">Collection is read-only.</exception>
		protected void BaseClear()
		{
			if (readOnly)
                throw new InvalidOperationException(Resource.CollectionReadOnly);
 
            // Resetting collections is much faster than clearing them.
			InternalReset();
		}

        /// <summary>Checks for the existence of an element with the specified value in the collection.</summary>
        /// <param name="name"><c>String</c> value to locate in the collection.</param>
        /// <returns><c>true</c> if value is in the collection; otherwise, <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException"><c>name</c> is a null reference (<c>Nothing</c>).</exception>
        protected bool BaseContains(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			return dictionary.Contains(name);
		}

        /// <summary>The element with the specified index in collection.</summary>
        /// <param name="index">Zero-based index to locate.</param>
        /// <returns>Value of the element in the collection with the specified index.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Index is less than zero or greater than or equal to <c>Count</c>.</exception>
		protected object BaseGet(int index)
		{
			// An out-of-range index throws from the ArrayList indexer rather than from an explicit
			// check.
			var entry = (AssociativeCollectionEntry)list[index];
			return entry.Value;
		}

        /// <summary>The element with the specified name in collection.</summary>
        /// <param name="name">String value to locate in the collection.</param>
        /// <exception cref="System.ArgumentNullException"><c>name</c> is a null reference (<c>Nothing</c>).</exception>
        /// <returns>Value of the element in the collection with the specified name.</returns>
		protected object BaseGet(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			var entry = (AssociativeCollectionEntry)dictionary[name];
			// A missing name returns null instead of throwing, which callers cannot tell from a
			// stored value because null values are rejected on add.
			if (entry == null)
				return null;
			return entry.Value;
		}

        /// <summary>Searches for the name of the specified value and returns the zero-based index of its first occurrence in the collection.</summary>
        /// <param name="name"><c>String</c> value to locate in the collection.</param>
        /// <exception cref="System.ArgumentNullException"><c>name</c> is a null reference (<c>Nothing</c>).</exception>
        /// <returns>Zero-based index of name within the entire collection; otherwise, <c>-1</c> if the name is not found.</returns>
		protected int BaseIndexOf(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			// The Hashtable lookup rules out missing names cheaply before the linear scan over the
			// ordered list.
			if (!dictionary.ContainsKey(name))
				return -1;
			var index = 0;
			foreach (AssociativeCollectionEntry entry in list)
			{
				// The scan uses the ordering comparer, which the parameterless and capacity
				// constructors set to agree with the Hashtable's equality comparer.
				if (comparer.Compare(entry.Name, name) == 0)
					return index;
				++index;
			}
			return -1;
		}

    /// <summary>Inserts an item into the collection at the specified index.</summary>
    /// <param name="index">Zero-based index at which value should be inserted.</param>
    /// <param name="name">String key of the value to insert.</param>
    /// <param name="value">Value to insert.</param>
    /// <exception cref="System.InvalidOperationException">Collection is read-only.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException"><c>index</c> is less than zero or greater than <c>Count</c>.</exception>
    /// <exception cref="System.ArgumentNullException">Either <c>name</c> or <c>value</c> is a null reference (<c>Nothing</c>).</exception>
    /// <exception cref="System.ArgumentException">Attempted assign of duplicate <c>name</c>.</exception>
		protected int BaseInsert(int index, string name, object value)
		{
			if (readOnly)
				throw new InvalidOperationException(Resource.CollectionReadOnly);
			// index may equal Count, which appends at the end.
			if (index < 0 || index > list.Count)
				throw new ArgumentOutOfRangeException("index");
			if (name == null)
				throw new ArgumentNullException("name");
			if (value == null)
				throw new ArgumentNullException("value");
			if (dictionary.ContainsKey(name))
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                    Resource.ElementAlreadyExists, name), "name");
			var entry = new AssociativeCollectionEntry(name, value);
			// The entry is inserted into the list before the Hashtable; if the Hashtable add
			// threw, the list would hold an orphan, which the preceding duplicate check guards
			// against.
			list.Insert(index, entry);
			dictionary.Add(name, entry);
            version++;
            return index;
		}

        /// <summary>Removes the specified object from the collection.</summary>
        /// <param name="name"><c>String</c> key of the element to remove.</param>
        /// <exception cref="System.InvalidOperationException">Collection is read-only.</exception>
        /// <exception cref="System.ArgumentNullException"><c>name</c> is a null reference (<c>Nothing</c>).</exception>
        /// <remarks>If <c>key</c> does not exist in the collection, this method does nothing.</remarks>
		protected void BaseRemove(string name)
		{
			if (readOnly)
				throw new InvalidOperationException(Resource.CollectionReadOnly);
			if (name == null)
				throw new ArgumentNullException("name");
			// Removing a name that is not present is a silent no-op and leaves version unchanged.
			var entry = (AssociativeCollectionEntry)dictionary[name];
			if (entry == null)
				return;
			dictionary.Remove(name);
			// ArrayList.Remove is linear in Count.
			list.Remove(entry);
            version++;
		}

        /// <summary>Resets the contents of the collection to the empty state.</summary>
		public void Reset()
		{
			// Throws when the collection is read-only, since BaseClear checks that flag.
			BaseClear();
		}

        /// <summary>Removes the element at the specified index.</summary>
        /// <param name="index">Zero-based index of the element to remove.</param>
        /// <exception cref="System.InvalidOperationException">Collection is read-only.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException"><c>index</c> is less than zero or greater than or equal to <c>Count</c>.</exception>
		protected void BaseRemoveAt(int index)
		{
			if (readOnly)
				throw new InvalidOperationException(Resource.CollectionReadOnly);
			// The entry is read from the list first so its Name can remove the matching Hashtable
			// key.
			var entry = (AssociativeCollectionEntry)list[index];
			dictionary.Remove(entry.Name);
			list.RemoveAt(index);
            version++;
		}

        /// <summary>Assigns an item into the collection at the specified index.</summary>
        /// <param name="index">Zero-based index of the element to assign.</param>
        /// <param name="value">Value to assign.</param>
        /// <exception cref="System.InvalidOperationException">Collection is read-only.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException"><c>index</c> is less than zero or greater than or equal to <c>Count</c>.</exception>
        /// <exception cref="System.ArgumentNullException"><c>value</c> is a null reference (<c>Nothing</c>).</exception>
		protected void BaseSet(int index, object value)
		{
			if (readOnly)
				throw new InvalidOperationException(Resource.CollectionReadOnly);
			if (value == null)
				throw new ArgumentNullException("value");
            var entry = (AssociativeCollectionEntry)list[index];
			// Only the value changes; the stored name and position stay, so the key is not rebuilt
			// from the new value.
			entry.Value = value;
            version++;
		}

        /// <summary>Assigns an item into the collection under the specified name, adding it if the name is not present.</summary>
        /// <param name="name"><c>String</c> key of the value to assign.</param>
        /// <param name="value">Value to assign.</param>
        /// <exception cref="System.InvalidOperationException">Collection is read-only.</exception>
        /// <exception cref="System.ArgumentNullException">Either <c>name</c> or <c>value</c> is a null reference (<c>Nothing</c>).</exception>
		protected void BaseSet(string name, object value)
		{
			if (readOnly)
				throw new InvalidOperationException(Resource.CollectionReadOnly);
			if (name == null)
				throw new ArgumentNullException("name");
			if (value == null)
				throw new ArgumentNullException("value");
            // Existing names are updated in place, keeping their position; new names are appended
            // through BaseAdd.
            var entry = (AssociativeCollectionEntry)dictionary[name];
			if (entry != null)
			{
				entry.Value = value;
                version++;
			}
			else
				BaseAdd(name, value);
		}

		public bool IsReadOnly
		{
			get { return readOnly; }
            // Read-only can be switched on and off at any time; it guards only the Base mutators.
            set { readOnly = value; }
		}

        /// <summary>Reinitializes the collection.</summary>
        private void InternalReset()
        {
            // New containers replace the old ones rather than clearing them, and version still
            // increments so open enumerators fail.
            dictionary = new Hashtable(equalityComparer);
            list = new ArrayList();
            version++;
        }

        /// <summary>Reinitializes the collection with a specified capacity.</summary>
        /// <param name="capacity">The number of items the collection is initially capable of containing.</param>
        /// <remarks>This method increments <c>version</c>.</remarks>
        private void Reset(int capacity)
        {
            dictionary = new Hashtable(capacity, equalityComparer);
            list = new ArrayList(capacity);
            ++version;
        }

		/// <summary>
		/// Tells whether the access to the collection is synchronized (thread-safe)
		/// or not.
		/// </summary>
		/// <value>Returns <c>false</c>, because the access to the collection is not
		/// thread-safe.</value>
		public bool IsSynchronized { get { return false; } }

        /// <summary>Gets the number of name/value pairs contained in collection.</summary>
        /// <value>Number of name/value pairs.</value>
        public int Count
		{
			get { return list.Count; }
		}

        /// <summary>Copies the entire collection to a one-dimensional array, starting at the specified index of the target array.</summary>
        /// <param name="array">One-dimensional <c>Array</c> that is the destination of the elements copied from the collection.  The array must have zero-based indexing.</param>
        /// <param name="index">Zero-based index in array at which copying begins.</param>
        /// <exception cref="System.ArgumentNullException">Value of the <c>array</c> is a null reference (<c>Nothing</c>).</exception>
        /// <exception cref="System.ArgumentOutOfRangeException"><c>index</c> is less than zero or greater than the length of the destination <c>array</c>.</exception>
        /// <exception cref="System.ArgumentException">1) The number of elements in the collection is greater than the available number of spaces from index to the end of the destination <c>array</c>, 2) The type of the source collection name cannot be cast automatically to the type of the destination array.</exception>
        public void CopyTo(Array array, int index)
		{
			if (array == null)
				throw new ArgumentNullException("array");
			if (index < 0 || index > array.Length)
				throw new ArgumentOutOfRangeException("index");
			// Example: with 3 elements, an array of length 5 accepts index 0 to 2; index 3 fails
			// here because 3 + 3 > 5.
			if (index + list.Count > array.Length)
				throw new ArgumentException(Resource.DestinationTooSmall);
			// Enumerates values, not names, so the array receives the stored objects.
			foreach (object entry in this)
				array.SetValue(entry, index++);
		}

		/// <summary>
		/// Returns the collection itself, so external locking on SyncRoot and on the instance share
		/// one lock.
		/// </summary>
		public object SyncRoot { get { return this; } }


		[Serializable]
		private class AssociativeCollectionEnumerator : IEnumerator
		{
			private AssociativeCollection coll;
			private int version;
			/// <summary>
			/// Starts before the first element; MoveNext must be called before Current.
			/// </summary>
			private int position = -1;

			public AssociativeCollectionEnumerator(AssociativeCollection coll)
			{
				this.coll = coll;
				// Snapshots the collection's version so any later change is detected on the next
				// call.
				version = coll.version;
			}

			public void Reset()
			{
				if (version != coll.version)
					throw new InvalidOperationException(Resource.CollectioHasChanged);
				position = -1;
			}

			public Object Current
			{
				get
				{
					if (version != coll.version)
						throw new InvalidOperationException(Resource.CollectioHasChanged);
					if (position < 0 || position >= coll.Count)
						throw new InvalidOperationException(Resource.InvalidEnumeratorPosition);
					return coll.BaseGet(position);
				}
			}

			public bool MoveNext()
			{
				if (version != coll.version)
					throw new InvalidOperationException(Resource.CollectioHasChanged);
				++position;
				// Past the end position keeps growing, but Current throws for any position at or
				// beyond Count.
				return position < coll.Count;
			}
		}

		/// <summary>An instance of this class is created and added to the
		/// Hashtable for each name/value pair in the collection.</summary>
		[Serializable]
		private class AssociativeCollectionEntry
		{
			/// <summary>
			/// Name is fixed at creation; only Value can change.
			/// </summary>
			internal readonly string Name;
			internal object Value;

			internal AssociativeCollectionEntry(string name, object value)
			{
				Name = name;
				Value = value;
			}
		}

        /// <summary>Returns an enumerator that can iterate
        /// through this object.</summary>
		public IEnumerator GetEnumerator()
		{
			return new AssociativeCollectionEnumerator(this);
		}
	}
}

using System;
using System.Collections.Generic;

namespace Alvovio.VELMERIX.Reusables.Caching
{
    /// <summary>
    /// Implements a Cache by providing an in memory ( on heap ) representation of the cache.
    /// In addition to this cache - there is no limit on the maximum size of the cache.
    /// All of the references stored in the cache act as weak references and they are cleaned up 
    /// when ever the memory becomes low.
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class InMemoryWeakReferenceCache<TKey, TValue> : ICache<TKey, TValue> where TValue : class
    {
        /// <summary>
        /// Dictionary instance used to store the weak reference of the cache
        /// </summary>
        private Dictionary<TKey, WeakReference> _keyWeakReferenceToValueDictionary = new Dictionary<TKey, WeakReference>();

        #region ICache Members

        /// <summary>
        /// Stores the value as a weak refernce in the cache instance.
        /// </summary>
        /// <param name="itemKey">Key</param>
        /// <param name="itemValue">Value</param>
        public void Add(TKey itemKey, TValue itemValue)
        {
            // A new key gets a fresh WeakReference; an existing key reuses its WeakReference and
            // only swaps the target.
            if (NotContainsKey( itemKey ))
            {
                _keyWeakReferenceToValueDictionary.Add( itemKey, new WeakReference(itemValue) );
                return;
            }

            WeakReference existingWeakReference = _keyWeakReferenceToValueDictionary[itemKey];
            // The dictionary entry stays even after its target is collected, so keys accumulate
            // until Flush.
            existingWeakReference.Target = itemValue;
        }

        /// <summary>
        /// Attempts the retrieval of the element on the basis of the key.
        /// If the object is found in the cache it returns true and the corresponding object is 
        /// returned in the 'value' attribute of the method.
        /// Else, no object is found against the key, then false is returned.
        /// </summary>
        /// <param name="itemKey">Key</param>
        /// <param name="value">Out Parameter - Value found in the cache.</param>
        /// <returns>Boolean signifying whether the corresponding value in the cache is present</returns>
        public bool Retrieve(TKey itemKey, out TValue value)
        {
            if (NotContainsKey(itemKey))
            {
                value = default(TValue);
                return false;
            }

            // A present key whose target has been collected returns false, with value set to null.
            WeakReference weakReference = _keyWeakReferenceToValueDictionary[itemKey];
            value = weakReference.Target as TValue;            

            return value != null;
        }

        /// <summary>
        /// Clears all the items in the cache
        /// </summary>
        public void Flush()
        {
            _keyWeakReferenceToValueDictionary.Clear();
        }

        /// <summary>
        /// Returns the count of the number of elements currently being
        /// maintained in the cache whose values are still alive.
        /// </summary>
        public int Count
        {
            // Walks every key on each call, so the cost grows with the number of keys ever added,
            // not with live values.
            get
            {
                int count = 0;

                foreach (TKey key in _keyWeakReferenceToValueDictionary.Keys)
                {
                    TValue value = _keyWeakReferenceToValueDictionary[key].Target as TValue;
                 
                    // Keys whose targets were collected are skipped but not removed, so Count can
                    // be lower than the number of stored keys.
                    if (value != null)
                        count++;
                }

                return count;
            }
        }

        #endregion

        #region Private helper methods

        private bool NotContainsKey(TKey itemKey)
        {
            return !_keyWeakReferenceToValueDictionary.ContainsKey(itemKey);
        }

        #endregion
    }
}

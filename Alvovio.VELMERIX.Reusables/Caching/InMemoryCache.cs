using System;
using System.Collections.Generic;

namespace Alvovio.VELMERIX.Reusables.Caching
{
    /// <summary>
    /// Implements a Cache by providing an in memory ( on heap ) representation of the cache.
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class InMemoryCache<TKey, TValue>: ICache<TKey, TValue> where TValue : class
    {
        /// <summary>
        /// Values are held by strong reference, so entries stay alive until Flush is called; TValue
        /// is constrained to reference types.
        /// </summary>
        private Dictionary<TKey, TValue> _keyValueDictionary = new Dictionary<TKey, TValue>();

        #region ICache Members

        /// <summary>
        /// Adds the data in item into the collection.
        /// </summary>
        /// <param name="itemKey">Key</param>
        /// <param name="itemValue">Value</param>
        public void Add(TKey itemKey, TValue itemValue)
        {            
            // Adding an existing key overwrites its value instead of throwing, so Add acts as an
            // upsert.
            if (_keyValueDictionary.ContainsKey(itemKey))
            {
                _keyValueDictionary[itemKey] = itemValue;
                return;
            }

            _keyValueDictionary.Add(itemKey, itemValue);
        }

        /// <summary>
        /// Attempts the retrieval of the element on the basis of the key.
        /// If the object is found in the cache it returns true and the corresponding object is 
        /// returned in the 'value' attribute of the method.
        /// Else, no object is found against the key, then false is returned.
        /// </summary>
        /// <param name="item">Key</param>
        /// <param name="value">Out Parameter - Value found in the cache.</param>
        /// <returns>Boolean signifying whether the corresponding value in the cache is present</returns>
        public bool Retrieve(TKey item, out TValue value)
        {
            // A miss sets value to null and returns false; a stored null value would also come
            // back with true.
            if ( !_keyValueDictionary.ContainsKey( item ) )
            {
                value = default(TValue);
                return false;
            }

            value = _keyValueDictionary[item];
            return true;
        }
        
        /// <summary>
        /// Removes every entry; Count drops to zero.
        /// </summary>
        public void Flush()
        {
            _keyValueDictionary.Clear();
        }

        public int Count
        {
            get
            {
                return _keyValueDictionary.Count;
            }
        }
        #endregion
    }
}

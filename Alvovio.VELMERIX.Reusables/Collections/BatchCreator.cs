using System;
using System.Collections;
using System.Collections.Generic;

namespace Alvovio.VELMERIX.Reusables.Collections
{
    /// <summary>
    /// Batch Creator is a utility class that allows you to split "N" number of objects into a collection of "m" collections
    /// containing "n/m" number of objects in each - where:
    /// 
    /// n - Total count of the collection.
    /// m - Total number of collections you wish to split the N objects in.
    /// 
    /// </summary>
    /// <typeparam name="TData">Generic type of the data in the collections.</typeparam>
    public class BatchCreator<TData>
    {
        #region Public methods

        /// <summary>
        /// Creates the necessary collections with the specific data after the batch creation process has been performed.
        /// For e.g. assume you have collection of objects - { o1, o2, o3, o4 . . . o21 }
        /// if you call this method with a batch size of 6
        /// 
        /// you'll get 4 collections in the final list -
        /// 
        /// { o1, o2, o3, o4, o5, o6 }
        /// { o7, o8, o9, o10, o11, o12 }
        /// { o13, o14, o15, o16, o17, o18 }
        /// { o19, o20, o21 }
        /// 
        /// If the fourth argument is provided then, the add will be made using the callback.
        /// 
        /// </summary>
        /// <param name="inputCollection">Input list containing the data that needs to be split.</param>
        /// <param name="batchSize">Number of items in each resultant collection.</param>
        /// <param name="collectionInstanceCreator">A collection instance creator method as provided by the user. In most cases, it will suffice to use the list instance.</param>
        /// <param name="addItemCallback">Callback that is invoked for adding items to the target collection.</param>
        /// <returns>Collection of collections</returns>
        public static IEnumerable<ICollection<TData>> Create(IEnumerable inputCollection, 
                                                                      int batchSize,
                                                                      CollectionInstanceCreatorDelegate collectionInstanceCreator,
                                                                      AddItemDelegate addItemCallback = null)
        {
            // A zero or negative size would never fill a batch, so it is rejected; being an
            // iterator, this check runs only when enumeration starts, not at the call.
            if (batchSize <= 0)
            {
                throw new ArgumentOutOfRangeException("batchSize");
            }

            // A null input is treated as empty, yielding no batches.
            if (inputCollection == null)
            {
                inputCollection = new List<TData>();
            }

            ICollection<TData> intermediateCollection = collectionInstanceCreator(batchSize);
            foreach (object data in inputCollection)
            {
                // The full batch is yielded only when the next item arrives, so an exactly full
                // last batch is yielded after the loop.
                if (batchSize == intermediateCollection.Count)
                {
                    yield return intermediateCollection;
                    // Each batch is a new collection, so callers may keep earlier batches while
                    // enumerating further.
                    intermediateCollection = collectionInstanceCreator(batchSize);
                }
                
                if (addItemCallback != null)
                {
                    // The callback receives the raw item and the current batch; if it adds
                    // nothing, the batch never fills and everything stays in one batch.
                    addItemCallback(data, intermediateCollection);
                }
                else
                {
                    // Items not assignable to TData throw InvalidCastException here during
                    // enumeration.
                    intermediateCollection.Add((TData)data);
                }
            }

            // An empty input yields no batches at all rather than one empty batch.
            if (intermediateCollection.Count != 0)
            {
                yield return intermediateCollection;
            }
        }
        
        #endregion
    
        #region Delegates

        /// <summary>
        /// capacity is the batch size, usable as a preallocation hint.
        /// </summary>
        public delegate ICollection<TData> CollectionInstanceCreatorDelegate(int capacity);

        /// <summary>
        /// The callback decides how and whether data goes into the target collection.
        /// </summary>
        public delegate void AddItemDelegate(object data, ICollection<TData> targetCollection);

        #endregion
    }
}

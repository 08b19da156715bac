using System.Collections;
using System.Collections.Generic;

namespace Alvovio.VELMERIX.Reusables.Collections
{
    /// <summary>
    /// A simplified wrapper class on top of the BatchCreator object. This class specifically works with Lists and List Instances.
    /// 
    /// Here again - the basic operation of splitting N number of objects in M number of lists is done.
    /// The only point to note here is that the target collection is always a list.
    /// 
    /// For e.g. if you have 5 strings "a1" "a2" "a3" "a4" "a5", and you decomposition count as 2, then
    /// in reality you have 3 lists that contain "a1" "a2", "a3" "a4", "a5"
    /// 
    /// </summary>
    /// <typeparam name="TData">Type of the data in the list instances.</typeparam>
    public class BatchOfListItems<TData> : BatchCreator<TData>
    {
        #region Public methods

        /// <summary>
        /// Creates the necessary list collections with the specific data after the batch creation process has been performed.
        /// For e.g. assume you have collection of objects - { o1, o2, o3, o4 . . . o21 }
        /// if you call this method with a batch size of 6
        /// 
        /// you'll get 4 lists in the final collection 
        /// 
        /// { o1, o2, o3, o4, o5, o6 }
        /// { o7, o8, o9, o10, o11, o12 }
        /// { o13, o14, o15, o16, o17, o18 }
        /// { o19, o20, o21 }
        /// 
        /// If the third argument is provided then, the add will be made using the callback.
        /// 
        /// </summary>
        /// <param name="inputCollection">Input list containing the data that needs to be split.</param>
        /// <param name="batchSize">Number of items in each resultant list.</param>
        /// <param name="addItemCallback">Callback that is invoked for adding items to the target list.</param>
        /// <returns>Collection of list instances.</returns>
        public static IEnumerable<List<TData>> Create(IEnumerable inputCollection, int batchSize, AddItemDelegate addItemCallback = null)
        {
            // The cast to List holds because CreateList is the creator passed; the size check and
            // all batching are deferred until enumeration.
            foreach (List<TData> batchOfObjects in BatchCreator<TData>.Create( inputCollection,
                                                                               batchSize,
                                                                               new CollectionInstanceCreatorDelegate(CreateList),
                                                                               addItemCallback ))
            {
                // Each yielded list is a distinct instance built by CreateList.
                yield return batchOfObjects;
            }
        }

        #endregion
        
        #region Private methods

        /// <summary>
        /// Preallocates the list to the batch size so a full batch needs no regrowth.
        /// </summary>
        private static ICollection<TData> CreateList(int capacity)
        {
            return new List<TData>(capacity);
        }

        #endregion
    }
}

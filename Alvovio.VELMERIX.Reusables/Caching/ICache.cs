/*
 * Keyed store of reference-type values with add, try-style lookup reporting found or not, flush,
 * and item count.
 */
namespace Alvovio.VELMERIX.Reusables.Caching
{
    public interface ICache<TKey, TValue> where TValue : class
    {
        void Add(TKey itemKey, TValue itemValue);

        bool Retrieve(TKey item, out TValue value);

        void Flush();

        int Count
        {
            get;
        }
    }
}

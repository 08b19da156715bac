/*
 * Contract for items that expose a read-only string Name.
 */
namespace Alvovio.VELMERIX.Reusables.Collections
{
    public interface ICollectionEntry
    {
        string Name
        {
            get;
        }
    }
}

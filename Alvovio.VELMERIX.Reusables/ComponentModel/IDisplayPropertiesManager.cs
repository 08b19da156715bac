/*
 * Contract for supplying property descriptors for items reached through given list accessors.
 */
namespace Alvovio.VELMERIX.Reusables.ComponentModel
{
    using System.ComponentModel;

    public interface IDisplayPropertiesManager
    {
        PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors);
    }
}

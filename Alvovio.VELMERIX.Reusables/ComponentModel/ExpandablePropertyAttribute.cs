/*
 * Marker attribute carrying no data, allowed once per property and inherited by overriding
 * properties.
 */
using System;

namespace Alvovio.VELMERIX.Reusables.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class ExpandablePropertyAttribute : Attribute
    {
        public ExpandablePropertyAttribute() : base()
        {
        }
    }
}

/*
 * Supplies DisplayName text looked up in a resource file of a named assembly, fetched on the first
 * read and then cached. The base constructor receives the resource key, so base.DisplayName holds
 * the key, and the getter falls back to that key if loading fails.
 */
using System.Reflection;
using System.Resources;
using System.ComponentModel;

namespace Alvovio.VELMERIX.Reusables.ComponentModel
{
    /// <summary>
    /// Attribute for displaying the localized display name.
    /// The quick reference is copied from the Microsoft.
    /// http://support.microsoft.com/kb/908062
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class |
                           System.AttributeTargets.Method |
                           System.AttributeTargets.Property |
                           System.AttributeTargets.Event)
    ]
    public class LocalizableDisplayNameAttribute : DisplayNameAttribute
    {
        private string _assembly;
        private string _resourceFile;
        private string _resourceString;

        /// <summary>
        /// resourceString reaches only the base, as the lookup key, so the _resourceString field
        /// stays null until the first DisplayName read fills it.
        /// </summary>
        public LocalizableDisplayNameAttribute(string assembly, string resourceFile, string resourceString) 
            : base(resourceString)
        {
            _assembly = assembly;
            _resourceFile = resourceFile;
        }

        public override string DisplayName
        {
            get
            {
                if (_resourceString == null)
                {
                    try
                    {
                        _resourceString = (new ResourceManager(_resourceFile,
                                                               Assembly.Load(_assembly))).GetString(base.DisplayName);
                    }
                    catch
                    {
                        // Any failure, for example an assembly name that Assembly.Load cannot
                        // resolve, makes the key itself the display text.
                        _resourceString = base.DisplayName;
                    }
                }
                return _resourceString;
            }
        }
    }
}

/*
 * Maps each member of an enum type to a display string from a ResourceManager, and maps back. The
 * constructor builds one entry per member name, looking up the resource key "EnumName.MemberName"
 * and falling back to the plain member name when the resource is missing. Every lookup is then a
 * linear scan of these entries, and a value that matches no entry throws
 * ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text;

namespace Alvovio.VELMERIX.Reusables.MyComponents
{
    public sealed class EnumLocalizer<TEnum>
    {
        /// <summary>
        /// Filled once by the constructor in Enum.GetNames order; when several entries match a
        /// lookup, the first one wins.
        /// </summary>
        private readonly List<LocalizedEnumValue<TEnum>> _localizedEnumValues 
            = new List<LocalizedEnumValue<TEnum>>();

        public EnumLocalizer(ResourceManager resourceManager)
        {
            if (resourceManager == null)
            {
                throw new ArgumentNullException("resourceManager");
            }

            // TEnum carries no enum constraint, so the check happens at run time.
            if (!typeof(TEnum).IsEnum)
            {
                throw new ArgumentException("The type must be an Enum");
            }

            Type enumType = typeof(TEnum);

            foreach (string enumValueName in Enum.GetNames(enumType))
            {
                TEnum enumValue = (TEnum)Enum.Parse(enumType, enumValueName);
                // The key is built from the parsed value's text, so members that share one value,
                // such as A = 1 and B = 1, share one resource key.
                string resourceKey = string.Format("{0}.{1}", enumType.Name, enumValue);
                // Returns null when the current UI culture has no such resource, which triggers
                // the fallback below.
                string localizedString = resourceManager.GetString(resourceKey);

                if (localizedString == null)
                {
                    localizedString = enumValueName;
                }

                _localizedEnumValues.Add(new LocalizedEnumValue<TEnum>(enumValueName, localizedString, enumValue));
            }
        }

        public string GetLocalizedString(TEnum value)
        {
            foreach (LocalizedEnumValue<TEnum> localizedEnumValue in _localizedEnumValues)
            {
                // For members sharing a value, the first entry's string is returned.
                if (localizedEnumValue.EnumValue.Equals(value))
                {
                    return localizedEnumValue.LocalizedString;
                }
            }

            throw new ArgumentOutOfRangeException("value");
        }

        public string GetLocalizedString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException();
            }

            foreach (LocalizedEnumValue<TEnum> localizedEnumValue in _localizedEnumValues)
            {
                // The member name must match exactly, with case.
                if (localizedEnumValue.EnumValueName.Equals(value))
                {
                    return localizedEnumValue.LocalizedString;
                }
            }

            throw new ArgumentOutOfRangeException("value");
        }

        public TEnum GetEnumValue(string localizedString)
        {
            if (string.IsNullOrEmpty(localizedString))
            {
                throw new ArgumentException();
            }

            foreach (LocalizedEnumValue<TEnum> localizedEnumValue in _localizedEnumValues)
            {
                // Comparison is exact and case-sensitive; if two members share a display string,
                // the first member in the list is returned.
                if (localizedEnumValue.LocalizedString.Equals(localizedString))
                {
                    return localizedEnumValue.EnumValue;
                }
            }

            throw new ArgumentOutOfRangeException("value");
        }

        /// <summary>
        /// One immutable entry holding a member's name, its display string and its value.
        /// </summary>
        private struct LocalizedEnumValue<T>
        {
            private readonly string _enumValueName;
            private readonly string _localizedString;
            private readonly T _enumValue;

            public LocalizedEnumValue(string enumValueName, string localizedString, T enumValue)
            {
                _enumValueName = enumValueName;
                _localizedString = localizedString;
                _enumValue = enumValue;
            }

            public string EnumValueName
            {
                get
                {
                    return _enumValueName;
                }
            }

            public string LocalizedString
            {
                get
                {
                    return _localizedString;
                }
            }

            public T EnumValue
            {
                get
                {
                    return _enumValue;
                }
            }

        }
    }
}

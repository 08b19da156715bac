/*
 * Guard methods that each check one argument, return nothing on success and throw when the check
 * fails. Null checks throw ArgumentNullException; empty and default-value checks throw
 * ArgumentException, and undefined enum values throw ArgumentOutOfRangeException. The first
 * argument is the parameter name passed into the exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvovio.VELMERIX.Reusables.Validation
{
    public static class ArgumentValidator
    {
        public static void NotNull(string parameter, string value)
        {
            if (value == null)
            {
                throw (new ArgumentNullException(parameter));
            }
        }

        /// <summary>
        /// Only an exactly empty string throws; null passes this check.
        /// </summary>
        public static void NotEmpty(string parameter, string value)
        {
            if (value == string.Empty)
            {
                throw (new ArgumentException(parameter));
            }
        }

        /// <summary>
        /// Null and empty both throw ArgumentException here, not ArgumentNullException.
        /// </summary>
        public static void NotNullOrEmpty(string parameter, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw (new ArgumentException(parameter));
            }
        }

        public static void NotNull(string parameter, object value)
        {
            if (value == null)
            {
                throw (new ArgumentNullException(parameter));
            }
        }

        /// <summary>
        /// Enum.IsDefined accepts only declared members, so a combined flag value such as
        /// EoAuthnCap 3 (MutualAuth with SecureRefs) throws; a T that is not an enum makes
        /// IsDefined itself throw.
        /// </summary>
        public static void EnumValidValue<T>(string parameter, T value) where T : struct
        {
            //! http://stackoverflow.com/questions/1956512/generic-struct-enum-default-value-restriction
            //! Cannot use equals operator for generic values 

            if (!Enum.IsDefined(value.GetType(), value))
            {
                throw new ArgumentOutOfRangeException(parameter);
            }
        }

        /// <summary>
        /// Compares with default(T), so values such as 0, false or Guid.Empty throw.
        /// </summary>
        public static void NotEmpty<T>(string parameter, T value) where T : struct
        {
            if (value.Equals(default(T)))
            {
                throw (new ArgumentException(parameter));
            }
        }

        public static void NotNullOrEmpty<T>(string parameter, ICollection<T> valueList)
        {
            if (valueList == null || valueList.Count == 0)
            {
                throw (new ArgumentException(parameter));
            }
        }

        public static void NotNullOrEmpty<T>(string parameter, IEnumerable<T> valueList)
        {
            // Count() walks the whole sequence when it is not a collection.
            if (valueList == null || valueList.Count() == 0)
            {
                throw (new ArgumentException(parameter));
            }
        }
    }
}

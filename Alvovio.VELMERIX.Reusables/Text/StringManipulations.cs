using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Alvovio.VELMERIX.Reusables.Validation;

namespace Alvovio.VELMERIX.Reusables.Text
{
    public static class StringManipulations
    {
        //! \brief Removes spaces present in a given string
        public static string RemoveSpaces(string value)
        {
            // Throws ArgumentException on null or on an empty string, so an empty input is
            // rejected instead of returned.
            ArgumentValidator.NotNullOrEmpty("value", value);

            return value.Replace(" ", string.Empty);
        }

        /// <summary>
        /// Throws NullReferenceException when name or invalidCharacters is null; an empty name
        /// yields an empty string. Each lookup scans the list, so cost grows with name length times
        /// list size.
        /// </summary>
        public static string RemoveInvalidCharacters(string name, List<char> invalidCharacters)
        {
            StringBuilder validatedName = new StringBuilder();

            foreach (char character in name)
            {
                if (!invalidCharacters.Contains(character))
                {
                    validatedName.Append(character);
                }
            }

            return validatedName.ToString();
        }

        //!< \brief Replaces non alphanumeric characters present in a string with a user specified replacement character
        public static string ReplaceNonAlphaNumericCharacters(string sourceString, char replacementCharacter = Characters.Underscore)
        {
            if (string.IsNullOrEmpty(sourceString))
            {
                return sourceString;
            }

            //sample source string = 'Session#Level#0SessionProperty'
            //replacement = '_'
            //result = 'Session_Level_0SessionProperty'
            return _regexForFindingNonAlphaNumericCharacters.Replace(sourceString, replacementCharacter.ToString());
        }

        //regular expression for finding all non alphanumeric characters
        private static Regex _regexForFindingNonAlphaNumericCharacters = new Regex("[^a-zA-Z0-9]+");
    }
}

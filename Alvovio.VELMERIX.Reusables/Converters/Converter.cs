/*
 * Static helpers that turn lists into delimited strings, a delimited string into integers, lists
 * into converted arrays, and bytes into hexadecimal text. Both joiners append the separator after
 * every item and then trim the last one, and both return an empty string for an empty list.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace Alvovio.VELMERIX.Reusables.Converters
{
    public static class Converter
    {
        /// <summary>
        /// Builds the result by repeated concatenation: for [1, 2, 3] and ',' it first gives
        /// "1,2,3,", and the Substring then drops the final character to leave "1,2,3".
        /// </summary>
        public static string ToString<T>(IList<T> list, char separator)
        {
            if (list.Count == 0)
            {
                return string.Empty;
            }

            string decomposedString = null;
            foreach (T listItem in list)
            {
                decomposedString += listItem.ToString() + separator;
            }

            decomposedString = decomposedString.Substring(0, decomposedString.Length - 1);
            return decomposedString;
        }

        /// <summary>
        /// Handles a separator of any length, applying converter to each element. With ", " the
        /// last two characters are removed, so [a, b] gives "a, b".
        /// </summary>
        public static string ToString<T>(IList<T> list, Converter<T, string> converter, string seperator)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            if (converter == null)
            {
                throw new ArgumentNullException("converter");
            }

            if (list.Count == 0)
            {
                return string.Empty;
            }

            var outputText = new StringBuilder();
            foreach (var element in list)
            {
                outputText.Append(converter(element)).Append(seperator);
            }

            outputText.Remove(outputText.Length-seperator.Length, seperator.Length);

            return outputText.ToString();
        }

        /// <summary>
        /// Converts the delimited string containing integers to the list of integers.
        /// </summary>
        /// <param name="inputIntegerString">String representation of the integers, as separated by the character specified in 'separator'</param>
        /// <param name="separator">Character used for seperating the input strings</param>
        public static IList<int> ToList(string inputIntegerString, char separator)
        {
            // RemoveEmptyEntries skips empty pieces, so "1,,2," yields 1 and 2. A non-numeric
            // piece makes Convert.ToInt32 throw FormatException.
            string[] integerStrings = inputIntegerString.Split(new string[] { separator.ToString() }, StringSplitOptions.RemoveEmptyEntries);
            int[] integers = Array.ConvertAll<string, int>(integerStrings, Convert.ToInt32);

            IList<int> integerList = new List<int>();
            for (int index = 0; index < integers.Length; index++)
            {
                integerList.Add(integers[index]);
            }

            return integerList;
        }

        /// <summary>
        /// Fills an array of the same length as list, in order; an empty list gives an empty array.
        /// </summary>
        public static TOutput[] ConvertAll<TInput, TOutput> (IList<TInput> list, Converter<TInput, TOutput> converter)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            if (converter == null)
            {
                throw new ArgumentNullException("converter");
            }

            TOutput[] output = new TOutput[list.Count];

            for (int index = 0; index < list.Count; index++)
            {
                output[index] = converter(list[index]);
            }

            return output;
        }

        public static TOutput[] ConvertAll<TInput,TOutput>(IList<TInput> list, Converter<TInput, TOutput> converter, TOutput defaultValue)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            if (converter == null)
            {
                throw new ArgumentNullException("converter");
            }

            // Unlike the other overload, an empty list yields a one-element array holding
            // defaultValue.
            if (list.Count == 0)
            {
                return new TOutput[] {defaultValue};
            }

            TOutput[] output = new TOutput[list.Count];

            for (int index = 0; index < list.Count; index++ )
            {
                output[index] = converter(list[index]);
            }

            return output;
        }

        /// <summary>
        /// Converts a byte array to its corresponding hexadecimal string.
        /// </summary>
        public static string ToHexString(byte[] byteArray)
        {
            string hexString = string.Empty;

            for (int counter = 0; counter < byteArray.Length; counter++)
            {
                // X2 writes each byte as two uppercase hex digits with a leading zero, so { 0x0A,
                // 0xFF } gives "0AFF".
                hexString += string.Format("{0,2:X2}", byteArray[counter]);
            }
            return hexString;
        }

    }
}

using System;
using System.Text;

namespace Alvovio.VELMERIX.Reusables.Converters
{
    public static class OctetStringBuilder
    {
        /// <summary>
        /// Creates an octet string with the specified guid value
        /// </summary>
        /// <param name="guid">Guid of the object for which the octet string will be generated.</param>
        /// <returns>An octet string representing the guid</returns>
        public static string BuildOctetString(Guid guid)
        {
            // Guid.ToByteArray orders the first three fields little-endian, so the bytes differ
            // from the order in the Guid's string form.
            byte[] guidBytes = guid.ToByteArray();
            return BuildOctetString(guidBytes);
        }

        /// <summary>
        /// Build the octet string applicable for SID.
        /// The 'ObjectSid' parameter from the Active Directory object is provided as an input and a string
        /// is returned as output.
        /// 
        /// This method is used for querying objects in the Active Directory using the SID as the query parameter.
        /// </summary>
        /// <param name="bytes">Object Sid</param>
        public static string BuildOctetSidString(byte[] bytes)
        {
            var strBuilder = new StringBuilder();
            for (var iter = 0; iter < bytes.Length; iter++)
            {
                // No separators are added; example: {0x01, 0x05} gives "0105".
                strBuilder.Append(bytes[iter].ToString("X2"));
            }
            return strBuilder.ToString();
        }
        
        /// <summary>
        /// This is a helper method that transforms a byte array into an octet string.
        /// Octet string is a string where each byte is written as two hexadecimal digits prepended with "\"
        /// </summary>
        /// <param name="bytes">Byte stream</param>
        /// <returns>Octet string</returns>
        private static string BuildOctetString(byte[] bytes)
        {
            StringBuilder strBuilder = new StringBuilder();
            for (int iter = 0; iter < bytes.Length; iter++)
            {
                // Each byte becomes a backslash and two hex digits; example: {0x01, 0xAB} gives
                // "\01\AB", the escaped form used in directory query filters.
                strBuilder.AppendFormat("\\{0}", bytes[iter].ToString("X2"));
            }
            return strBuilder.ToString();
        }
    }
}

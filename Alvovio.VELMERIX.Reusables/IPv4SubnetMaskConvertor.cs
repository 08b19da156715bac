using System.Collections.Generic;
using System.Resources;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Alvovio.VELMERIX.Reusables
{
    public class IPv4SubnetMaskConvertor
    {
        /// <summary>
        /// Runs once before the first member is used, so both dictionaries are complete before any
        /// Convert call reads them.
        /// </summary>
        static IPv4SubnetMaskConvertor()
        {
            Initialize();
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "This is for delegation ability")]
        public static string Convert(int noOfOnBits)
        {
            string value = string.Empty;

            // A prefix outside 0 to 32, such as -1 or 33, has no entry and yields an empty string.
            if (_noOfOnBitsToSubnetMask.TryGetValue(noOfOnBits, out value))
            {
                return value;
            }

            return string.Empty;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:AcceptCommonBaseType", MessageId = "2", Justification = "This is for making the dot net binding with IPV4SubnetMaskConvertor.dll(COM InterOp) easy")]
        public static int Convert(string subnetMask)
        {
            int value = 0;

            if (_subnetMaskToNoOfOnBits.TryGetValue(subnetMask, out value))
            {
                return value;
            }

            return 0;
        }

        public static bool Convert(string subnetDefinition, out string ipAddress, out string subnetMask)
        {
            ipAddress = string.Empty;
            subnetMask = string.Empty;

            if (string.IsNullOrWhiteSpace(subnetDefinition))
            {
                return false;
            }

            string[] parts = subnetDefinition.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            if (parts == null || parts.Length != 2)
            {
                return false;
            }

            // The address part is only checked for being non-blank, never parsed as an IPv4
            // address.
            ipAddress = parts[0];

            int noOfOnBits;

            if (!int.TryParse(parts[1], out noOfOnBits))
            {
                return false;
            }

            subnetMask = Convert(noOfOnBits);

            return (!string.IsNullOrWhiteSpace(ipAddress) && !string.IsNullOrWhiteSpace(subnetMask));
        }

        public static string Convert(string ipAddress, string subnetMask)
        {
            return string.Format("{0}/{1}", ipAddress, Convert(subnetMask));
        }

        private static void Initialize()
        {
            _subnetMaskToNoOfOnBits = new Dictionary<string, int>();
            _noOfOnBitsToSubnetMask = new Dictionary<int, string>();

            byte[] noOfOnBitsToDecimalValue = GetNoOfOnBitsToDecimalValue();

            Populate(0, "{0}.0.0.0", noOfOnBitsToDecimalValue);
            Populate(8, "255.{0}.0.0", noOfOnBitsToDecimalValue);
            Populate(16, "255.255.{0}.0", noOfOnBitsToDecimalValue);
            Populate(24, "255.255.255.{0}", noOfOnBitsToDecimalValue);
        }

        private static void Populate(int noOfBitsAlreadyConsidered, string subnetMaskFormatString, byte[] noOfOnBitsToDecimalValue)
        {
            for (int loop = 0; loop < noOfOnBitsToDecimalValue.Length; loop++)
            {
                int noOfOnBit = noOfBitsAlreadyConsidered + loop;
                string subnetMask = string.Format(subnetMaskFormatString, noOfOnBitsToDecimalValue[loop].ToString());
                _noOfOnBitsToSubnetMask[noOfOnBit] = subnetMask;
                _subnetMaskToNoOfOnBits[subnetMask] = noOfOnBit;
            }
        }

        private static byte[] GetNoOfOnBitsToDecimalValue()
        {
            // Index n holds the octet with n leading one bits: 0, 128, 192, 224, 240, 248, 252,
            // 254, 255.
            byte[] noOfOnBitsToDecimalValue = new byte[9];

            for (int loop = 0; loop <= 8; loop++)
            {
                // The byte cast keeps only the low eight bits: for loop 3, 255 << 3 is 2040, whose
                // low byte is 248, stored at index 5.
                noOfOnBitsToDecimalValue[8 - loop] = (byte)(255 << loop);
            }

            return noOfOnBitsToDecimalValue;
        }

        /// <summary>
        /// Both maps are written only during static initialization and only read afterwards.
        /// </summary>
        private static Dictionary<string, int> _subnetMaskToNoOfOnBits;
        
        private static Dictionary<int, string> _noOfOnBitsToSubnetMask;
    }
}

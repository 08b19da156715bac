/*
 * Counts the characters needed to store strings back to back, each followed by a one-character
 * separator, plus one more separator ending the list.
 */
namespace c
{
    class Utils
    {
        public static uint GetLength(string[] saDependencies)
        {
            uint dependenciesLength = 0;
            if (saDependencies != null)
            {
                foreach (var s in saDependencies)
                {
                    dependenciesLength += (uint)s.Length;
                    dependenciesLength += c_LIST_SEPATATOR_LENGTH;
                }
            }

            // Null terminated.
            dependenciesLength += c_LIST_SEPATATOR_LENGTH;
            // For example, {"ab","c"} gives 2+1+1+1+1 = 6, while a null or empty array gives 1.
            return dependenciesLength;
        }

        public const uint c_LIST_SEPATATOR_LENGTH = 1;
    }
}

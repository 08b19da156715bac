using System.Text.RegularExpressions;


namespace Alvovio.VELMERIX.Reusables.Validation
{
    public static class EmailValidator
    {
        /// <summary>
        /// Returns true if the emailAddress is in valid e-mail format.
        /// </summary>
        /// <param name="emailAddress">The string that needs to be validated for email id.</param>
        /// <returns>True if <paramref name="emailAddress"/> is valid</returns>
        public static bool ValidateEmailAddress(string emailAddress)
        {
            string emailPattern =
            @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$";

            // Regex.Match throws ArgumentNullException when emailAddress is null, so null input
            // throws rather than returning false.
            Match match = Regex.Match(emailAddress, emailPattern, RegexOptions.IgnoreCase);
            return match.Success;
        }
    }
}

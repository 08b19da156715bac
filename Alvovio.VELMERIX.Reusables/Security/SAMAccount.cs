using System;
using Alvovio.VELMERIX.Reusables.Interop;

namespace Alvovio.VELMERIX.Reusables.Security
{
    public class SAMAccount
    {
        public static void GetUserNameAndDomainName(string samAccountName, out string userName, out string domainName)
        {
            userName = domainName = string.Empty;

            if (string.IsNullOrEmpty(samAccountName))
            {
                return;
            }

            int indexOfSlash = samAccountName.IndexOf("\\");

            if (indexOfSlash <= 0)
            {
                return;
            }

            domainName = samAccountName.Substring(0, indexOfSlash);
            userName = samAccountName.Substring(indexOfSlash + 1);
        }
        public static bool Validate(string samAccountName, string password, int logonType = LogOnType.LOGON32_LOGON_INTERACTIVE, int logonProvider = LogOnProvider.LOGON32_PROVIDER_DEFAULT)
        {
            string userName;
            string domainName = string.Empty;
            IntPtr token = System.IntPtr.Zero;
            GetUserNameAndDomainName(samAccountName, out userName, out domainName);


            // An unsplittable name passes an empty user name, so the logon fails and false is
            // returned.
            bool isValidCredentials = WindowsAPI.LogonUser(
                    userName,
                    domainName,
                    password,
                    logonType,
                    logonProvider,
                    ref token);
            // The token is closed at once because only the logon result is used.
            if (token != System.IntPtr.Zero)
            {
                WindowsAPI.CloseHandle(token);
            }
            return isValidCredentials;
        }
    }

}

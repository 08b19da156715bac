// Stand-in for the CSI wizard framework: its account helpers. The domain directory is the text
// file named by STUB_ACCOUNTS, one account a line: its name (DOMAIN\user or user@domain), one
// space, then its password, which is the rest of the line. No account is built in.
using System;
using System.IO;

namespace CSI.Core
{
    public enum UserAccountFormat
    {
        /// <summary>user@domain</summary>
        UPN,
        /// <summary>DOMAIN\user</summary>
        DownLevelLogonName
    }

    public static class Util
    {
        public static bool ValidateUserAccountFormat(string userAccountName)
        {
            string account, domainOrComputer;
            UserAccountFormat format;
            return ValidateUserAccountFormat(userAccountName, out account, out domainOrComputer, out format);
        }

        /// <summary>
        /// True for user@domain and DOMAIN\user, each with both parts present, with the parts
        /// split out.
        /// </summary>
        public static bool ValidateUserAccountFormat(string userAccountName, out string account, out string domainOrComputer, out UserAccountFormat format)
        {
            account = domainOrComputer = string.Empty;
            format = UserAccountFormat.UPN;
            if (string.IsNullOrEmpty(userAccountName))
            {
                return false;
            }

            string[] parts = userAccountName.Split('\\');
            if (parts.Length == 2 && userAccountName.IndexOf('@') < 0)
            {
                domainOrComputer = parts[0];
                account = parts[1];
                format = UserAccountFormat.DownLevelLogonName;
            }
            else
            {
                parts = userAccountName.Split('@');
                if (parts.Length != 2 || userAccountName.IndexOf('\\') >= 0)
                {
                    return false;
                }
                account = parts[0];
                domainOrComputer = parts[1];
            }

            return account.Length > 0 && domainOrComputer.Length > 0;
        }

        public static bool IsValidUserAccount(string userAccountName)
        {
            string password;
            return FindAccount(userAccountName, out password);
        }

        public static bool CanLogonUser(string userPrincipalName, string password)
        {
            string storedPassword;
            return FindAccount(userPrincipalName, out storedPassword) && storedPassword == password;
        }

        public static bool CanLogonUser(string account, string domain, string password)
        {
            return CanLogonUser(domain + "\\" + account, password);
        }

        public static bool IsLocalMachine(string domainOrComputer)
        {
            return string.Equals(domainOrComputer, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }

        public static string GetDefaultDomainUserAccount()
        {
            return Environment.UserDomainName + "\\" + Environment.UserName;
        }

        private static bool FindAccount(string userAccountName, out string password)
        {
            password = null;
            string directory = Environment.GetEnvironmentVariable("STUB_ACCOUNTS");
            if (string.IsNullOrEmpty(directory) || !File.Exists(directory))
            {
                return false;
            }

            foreach (string line in File.ReadAllLines(directory))
            {
                int space = line.IndexOf(' ');
                if (space > 0 && string.Equals(line.Substring(0, space), userAccountName, StringComparison.OrdinalIgnoreCase))
                {
                    password = line.Substring(space + 1);
                    return true;
                }
            }

            return false;
        }
    }

    public class UserInfo
    {
        public string DomainOrComputerName { get; set; }

        public string UserName { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(UserName) ? string.Empty : DomainOrComputerName + "\\" + UserName;
        }
    }
}

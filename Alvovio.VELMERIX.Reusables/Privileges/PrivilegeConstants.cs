/*
 * Holds Windows privilege and account-right names as string constants, so callers share one
 * spelling of each.
 */
namespace Alvovio.VELMERIX.Reusables.Privileges
{
    public static class PrivilegeConstants
    {
        public const string SE_ASSIGNPRIMARYTOKEN_NAME = "SeAssignPrimaryTokenPrivilege";
        public const string SE_IMPERSONATE_NAME = "SeImpersonatePrivilege";
        public const string SE_SERVICE_LOGON_NAME = "SeServiceLogonRight";
    }
}

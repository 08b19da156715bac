/*
 * Declares P/Invoke signatures and marshalling structs for kernel32, ole32, advapi32 and httpapi:
 * dynamic DLL loading, COM process security, LSA policy and account-rights calls, user logon, SID
 * lookup, and HTTP URL ACL reservations. No logic runs here. Callers own the handles these calls
 * return and must release each with its partner call: FreeLibrary after LoadLibrary, LsaClose
 * after LsaOpenPolicy, and CloseHandle for a LogonUser token. The HTTP configuration calls sit
 * between HttpInitialize and a matching HttpTerminate made with the same flags.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Security.Permissions;

namespace Alvovio.VELMERIX.Reusables.Interop
{
    public static class WindowsAPI
    {
        /// <summary>
        /// Returns IntPtr.Zero on failure; because SetLastError is true, the reason can be read
        /// with Marshal.GetLastWin32Error right after the call.
        /// </summary>
        [DllImportAttribute("Kernel32.dll", EntryPoint = "LoadLibraryW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr LoadLibrary([In] [MarshalAs(UnmanagedType.LPWStr)] String moduleName);

        /// <summary>
        /// Nonzero means success; the loader counts references, so each successful LoadLibrary
        /// needs exactly one FreeLibrary.
        /// </summary>
        [DllImportAttribute("Kernel32.dll", EntryPoint = "FreeLibrary", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern Int32 FreeLibrary([In] IntPtr hModule);

        /// <summary>
        /// GetProcAddress has no wide-character form and takes the export name as an ANSI string,
        /// hence CharSet.Ansi and LPStr.
        /// </summary>
        [DllImportAttribute("Kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr GetProcAddress([In] IntPtr hModule, [In] [MarshalAs(UnmanagedType.LPStr)] String functionName);
        
        /// <summary>
        /// Returns an HRESULT, and it can only take effect once per process, before any interface
        /// is marshalled; a later call fails.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int CoInitializeSecurity(
            IntPtr pVoid,
            int cAuthSvc,
            IntPtr asAuthSvc,
            IntPtr pReserved1,
            RpcAuthnLevel level,
            RpcImpLevel impers,
            IntPtr pAuthList,
            EoAuthnCap dwCapabilities,
            IntPtr pReserved3
            );

        /// <summary>
        /// Sequential layout keeps the fields in native order so the struct can be passed by
        /// reference to LsaOpenPolicy, which expects it zero-filled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct LSA_OBJECT_ATTRIBUTES
        {
            public int Length;
            public IntPtr RootDirectory;
            public LSA_UNICODE_STRING ObjectName;
            public UInt32 Attributes;
            public IntPtr SecurityDescriptor;
            public IntPtr SecurityQualityOfService;
        }

        /// <summary>
        /// Length and MaximumLength count bytes, not characters, so a five-character string has
        /// Length 10; Buffer need not end in a null character.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct LSA_UNICODE_STRING
        {
            public UInt16 Length;
            public UInt16 MaximumLength;
            public IntPtr Buffer;
        }

        /// <summary>
        /// Returns an NTSTATUS, where 0 means success; a nonzero status can be turned into a Win32
        /// code with LsaNtStatusToWinError.
        /// </summary>
        [DllImport("advapi32.dll")]
        internal static extern uint LsaOpenPolicy(
        ref LSA_UNICODE_STRING SystemName,
        ref LSA_OBJECT_ATTRIBUTES ObjectAttributes,
        Int32 DesiredAccess,
        out IntPtr PolicyHandle
        );

        /// <summary>
        /// Flags are combined with bitwise OR, for example POLICY_CREATE_ACCOUNT |
        /// POLICY_LOOKUP_NAMES is 0x810, and cast to Int32 for DesiredAccess.
        /// </summary>
        internal enum LSA_AccessPolicy : long
        {
            POLICY_VIEW_LOCAL_INFORMATION = 0x00000001L,
            POLICY_VIEW_AUDIT_INFORMATION = 0x00000002L,
            POLICY_GET_PRIVATE_INFORMATION = 0x00000004L,
            POLICY_TRUST_ADMIN = 0x00000008L,
            POLICY_CREATE_ACCOUNT = 0x00000010L,
            POLICY_CREATE_SECRET = 0x00000020L,
            POLICY_CREATE_PRIVILEGE = 0x00000040L,
            POLICY_SET_DEFAULT_QUOTA_LIMITS = 0x00000080L,
            POLICY_SET_AUDIT_REQUIREMENTS = 0x00000100L,
            POLICY_AUDIT_LOG_ADMIN = 0x00000200L,
            POLICY_SERVER_ADMIN = 0x00000400L,
            POLICY_LOOKUP_NAMES = 0x00000800L,
            POLICY_NOTIFICATION = 0x00001000L
        }

        /// <summary>
        /// Each array element names one right, and CountOfRights must equal the array length; the
        /// result is an NTSTATUS.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern uint LsaAddAccountRights(
        IntPtr PolicyHandle,
        IntPtr AccountSid,
        LSA_UNICODE_STRING[] UserRights,
        UInt32 CountOfRights
        );

        /// <summary>
        /// AllRights is marshalled as a single byte to match the native BOOLEAN; when true, every
        /// right is removed and UserRights is ignored.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern uint LsaRemoveAccountRights(
        IntPtr PolicyHandle,
        IntPtr AccountSid,
        [MarshalAs(UnmanagedType.U1)]
        bool AllRights,
        LSA_UNICODE_STRING[] UserRights,
        UInt32 CountOfRights
        );

        /// <summary>
        /// On success the token comes back through phToken and must be closed with CloseHandle; on
        /// failure it returns false, with the reason in the last Win32 error.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LogonUser(
        String lpszUsername,
        String lpszDomain,
        String lpszPassword,
        int dwLogonType,
        int dwLogonProvider,
        ref IntPtr phToken
        );

        [DllImportAttribute("advapi32")]
        public static extern void FreeSid(IntPtr pSid);

        /// <summary>
        /// Usually called twice: once with a zero psid to learn the needed sizes through cbsid and
        /// cbdomainLength, then again with buffers of those sizes.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool LookupAccountName(
        string lpSystemName, string lpAccountName,
        IntPtr psid,
        ref int cbsid,
        StringBuilder domainName, ref int cbdomainLength, ref int use);


        [DllImport("advapi32.dll")]
        internal static extern bool IsValidSid(IntPtr pSid);

        /// <summary>
        /// Releases a handle from LsaOpenPolicy; the return value is an NTSTATUS.
        /// </summary>
        [DllImport("advapi32.dll")]
        internal static extern long LsaClose(IntPtr ObjectHandle);

        [DllImport("kernel32.dll")]
        internal static extern int GetLastError();

        [DllImport("advapi32.dll")]
        internal static extern UInt32 LsaNtStatusToWinError(UInt32 status);
        [DllImport("Kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        public static extern Int32 CloseHandle(IntPtr handle);

        /// <summary>
        /// Config ID 2 selects URL ACL records in the HTTP configuration calls;
        /// HTTP_INITIALIZE_CONFIG is the flag for HttpInitialize and HttpTerminate when only
        /// configuration is done.
        /// </summary>
        internal const Int32 HttpServiceConfigUrlAclInfo = 2;
        internal const Int32 HTTP_INITIALIZE_CONFIG = 0x00000002;

        /// <summary>
        /// Both mustBeZero arguments are passed as IntPtr.Zero, and configInfoLength is
        /// Marshal.SizeOf of the set struct; the return value is a Win32 error code, where 0 means
        /// success.
        /// </summary>
        [DllImport("httpapi.dll", EntryPoint = "HttpSetServiceConfiguration", ExactSpelling = true)]
        internal static extern Int32 HttpSetServiceConfigurationAcl(
            IntPtr mustBeZero,
            Int32 configID,
            [In] ref HTTP_SERVICE_CONFIG_URLACL_SET configInfo,
            Int32 configInfoLength,
            IntPtr mustBeZero2);

        [DllImport("httpapi.dll", EntryPoint = "HttpDeleteServiceConfiguration", ExactSpelling = true)]
        internal static extern Int32 HttpDeleteServiceConfigurationAcl(
            IntPtr mustBeZero,
            Int32 configID,
            [In] ref HTTP_SERVICE_CONFIG_URLACL_SET configInfo,
            Int32 configInfoLength,
            IntPtr mustBeZero2);
        /// <summary>
        /// Passed by value, so the two 16-bit fields must stay in this order to match the native
        /// layout.
        /// </summary>
        internal struct HTTPAPI_VERSION
        {
            private Int16 Major;
            private Int16 Minor;
            public HTTPAPI_VERSION(Int16 maj, Int16 min)
            {
                Major = maj;
                Minor = min;
            }
        }

        [DllImport("httpapi.dll")]
        internal static extern Int32 HttpInitialize(
            HTTPAPI_VERSION version,
            Int32 flags,
            IntPtr mustBeZero);
        /// <summary>
        /// Marshalled as a pointer to a wide string holding the URL prefix being reserved.
        /// </summary>
        internal struct HTTP_SERVICE_CONFIG_URLACL_KEY
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string UrlPrefix;
        }
        /// <summary>
        /// Sddl holds a security descriptor in SDDL text form, stating who may use the reservation.
        /// </summary>
        internal struct HTTP_SERVICE_CONFIG_URLACL_PARAM
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Sddl;
        }
        /// <summary>
        /// Combines key and parameter so a single reference can be passed to both the set and the
        /// delete call.
        /// </summary>
        internal struct HTTP_SERVICE_CONFIG_URLACL_SET
        {
            public HTTP_SERVICE_CONFIG_URLACL_KEY Key;
            public HTTP_SERVICE_CONFIG_URLACL_PARAM Param;
        }

        /// <summary>
        /// Must be called with the same flags given to HttpInitialize to balance it.
        /// </summary>
        [DllImport("httpapi.dll")]
        internal static extern Int32 HttpTerminate(
            Int32 flags,
            IntPtr mustBeZero);

    }
}

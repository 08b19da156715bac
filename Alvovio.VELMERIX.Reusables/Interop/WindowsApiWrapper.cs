/*
 * Loads a native DLL and resolves one exported function, turning each Win32 failure into a
 * Win32Exception, and builds such exceptions from an error code for callers. On success the caller
 * owns the returned module handle and must free it once done with the function pointer. The two
 * constant classes hold logon type and provider values passed to LogonUser.
 */
using System;
using Alvovio.VELMERIX.Reusables.Validation;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Alvovio.VELMERIX.Reusables.Interop
{
    public static class WindowsApiWrapper
    {
        public static IntPtr GetFunctionAddressFromDll(String dllPath, String functionName, out IntPtr handleToLoadedDll)
        {
            ArgumentValidator.NotNullOrEmpty("dllPath", dllPath);
            ArgumentValidator.NotNullOrEmpty("functionName", functionName);
            handleToLoadedDll = WindowsAPI.LoadLibrary(dllPath);
            if (System.IntPtr.Zero == handleToLoadedDll)
            {
                // The parameterless Win32Exception reads the last Win32 error, which LoadLibrary
                // recorded.
                throw new Win32Exception();
            }
            IntPtr functionAddress = WindowsAPI.GetProcAddress(handleToLoadedDll, functionName);
            if (System.IntPtr.Zero == functionAddress)
            {
                // The error code is taken before FreeLibrary, which can overwrite the last error.
                int errorCode = Marshal.GetLastWin32Error();
                WindowsAPI.FreeLibrary(handleToLoadedDll);
                // Clearing the out handle stops the caller from freeing a module that was already
                // released.
                handleToLoadedDll = System.IntPtr.Zero;
                throw new Win32Exception(errorCode);
            }
            return functionAddress;
        }

        public static Exception getException(string fcn, int errorCode)
        {
            return new Win32Exception(errorCode, fcn + " failed");
        }
    }



    public class LogOnType
    {
        /// <summary>
        /// Values for the dwLogonType argument of LogonUser.
        /// </summary>
        public const Int32 LOGON32_LOGON_INTERACTIVE = 2;
        public const Int32 LOGON32_LOGON_NETWORK = 3;
        public const Int32 LOGON32_LOGON_BATCH = 4;
        public const Int32 LOGON32_LOGON_SERVICE = 5;
        public const Int32 LOGON32_LOGON_UNLOCK = 7;
        public const Int32 LOGON32_LOGON_NETWORK_CLEARTEXT = 8;
        public const Int32 LOGON32_LOGON_NEW_CREDENTIALS = 9;
    }

    public class LogOnProvider
    {
        /// <summary>
        /// Values for the dwLogonProvider argument of LogonUser; 0 lets the system choose.
        /// </summary>
        public const Int32 LOGON32_PROVIDER_DEFAULT = 0;
        public const Int32 LOGON32_PROVIDER_WINNT35 = 1;
        public const Int32 LOGON32_PROVIDER_WINNT40 = 2;
        public const Int32 LOGON32_PROVIDER_WINNT50 = 3;
        public const Int32 LOGON32_PROVIDER_VIRTUAL = 4;
    }
}

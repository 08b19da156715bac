/*
 * Checks account validation against a stub account file and the native library loading wrapper.
 * The account test points an environment variable at a temporary file and clears it afterwards, so
 * later validation sees no accounts. The library tests resolve an export from libm and check the
 * Win32 error codes raised when either lookup fails.
 */
using System;
using System.ComponentModel;
using System.IO;
using Alvovio.VELMERIX.Reusables.Interop;
using Alvovio.VELMERIX.Reusables.Security;
using Xunit;

namespace Security.Tests
{
    public class WindowsTests
    {
        [Fact]
        public void ValidateLogsOnOnlyWithTheDirectorysPassword()
        {
            string directory = Path.GetTempFileName();
            // Each line holds an account name, one space, then the password as the rest of the
            // line, including trailing spaces.
            File.WriteAllText(directory, "CORP\\alice pass word \nbob@corp.example secret\n");
            Environment.SetEnvironmentVariable("STUB_ACCOUNTS", directory);
            try
            {
                // Account names match regardless of case, but the password must match exactly,
                // trailing space included.
                Assert.True(SAMAccount.Validate(@"corp\ALICE", "pass word "));
                Assert.False(SAMAccount.Validate(@"CORP\alice", "pass word"));
                // The user@domain form is rejected even with the correct password.
                Assert.False(SAMAccount.Validate("bob@corp.example", "secret"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("STUB_ACCOUNTS", null);
                File.Delete(directory);
            }
            // With the variable cleared, the same credentials no longer validate.
            Assert.False(SAMAccount.Validate(@"CORP\alice", "pass word "));
        }

        [Fact]
        public void FunctionAddressComesFromALoadedLibrary()
        {
            IntPtr handle;
            IntPtr address = WindowsApiWrapper.GetFunctionAddressFromDll("libm.so.6", "cos", out handle);
            Assert.NotEqual(IntPtr.Zero, address);
            Assert.NotEqual(IntPtr.Zero, handle);
            // FreeLibrary returns nonzero on success, releasing the handle taken by the lookup.
            Assert.NotEqual(0, WindowsAPI.FreeLibrary(handle));
        }

        [Fact]
        public void MissingLibraryOrExportThrowsWin32Exception()
        {
            IntPtr handle;
            var noLibrary = Assert.Throws<Win32Exception>(() => WindowsApiWrapper.GetFunctionAddressFromDll("libnosuch.so", "cos", out handle));
            // 126 is the Win32 module-not-found code and 127, below, the procedure-not-found code.
            Assert.Equal(126, noLibrary.NativeErrorCode);

            // Starting from a nonzero handle proves the failing call resets the out handle to
            // zero.
            handle = new IntPtr(1);
            var noExport = Assert.Throws<Win32Exception>(() => WindowsApiWrapper.GetFunctionAddressFromDll("libm.so.6", "no_such_export", out handle));
            Assert.Equal(127, noExport.NativeErrorCode);
            Assert.Equal(IntPtr.Zero, handle);
        }
    }
}

/*
 * Managed declaration of an IUnknown-based COM interface for creating object instances and locking
 * the server. PreserveSig makes each method hand back its raw integer status code instead of the
 * runtime turning failures into exceptions, so callers must check it.
 */
namespace Alvovio.VELMERIX.Reusables.Interop.COM
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport]
    [ComVisible(false)]
    [Guid("00000001-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IClassFactory
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int CreateInstance([In, MarshalAs(UnmanagedType.Interface)] object pUnkOuter, ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out object obj);
 
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.I4)]
        int LockServer([In] bool fLock);
    }
}

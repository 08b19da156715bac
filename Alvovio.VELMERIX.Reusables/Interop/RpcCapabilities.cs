/*
 * Enumerations of COM security settings: authentication capability flags, impersonation levels and
 * authentication levels. EoAuthnCap members are distinct powers of two, so several can be combined
 * with bitwise OR; the two level enums are ordered values with zero as Default.
 */
namespace Alvovio.VELMERIX.Reusables.Interop
{
    public enum EoAuthnCap
    {
        None = 0,
        MutualAuth = 1,
        SecureRefs = 2,
        AccessControl = 4,
        AppID = 8,
        Dynamic = 16,
        StaticCloaking = 32,
        DynamicCloaking = 64,
        AnyAuthority = 128,
        MakeFullSIC = 256,
        RequireFullSIC = 512,
        AutoImpersonate = 1024,
        Default = 2048,
        DisableAAA = 4096,
        NoCustomMarshal = 8192
    }        

    public enum RpcImpLevel
    {
        Default = 0,
        Anonymous = 1,
        Identify = 2,
        Impersonate = 3,
        Delegate = 4,
    }

    public enum RpcAuthnLevel
    {
        Default 		= 0,
        None 			= 1,
        Connect 		= 2,
        Call 			= 3,
        Pkt 			= 4,
        PktIntegrity 	= 5,
        PktPrivacy 		= 6,
    }
}

// Defines a delegate that invokes a method with the specified argument
namespace Alvovio.VELMERIX.Reusables.Delegates
{
    /// <summary>
    /// Generic form that passes one argument of type TArg to the target.
    /// </summary>
    public delegate void MethodInvoker<TArg>(TArg arg);
}

/*
 * Delegate type for any parameterless method that returns nothing.
 */
namespace Alvovio.VELMERIX.Reusables.Delegates
{
    public delegate void MethodInvoker();
}

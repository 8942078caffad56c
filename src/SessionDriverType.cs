/*
 * Lists the kinds of instrument driver a session can use.
 */
namespace Agilent.TMFramework.InternalUtils
{
    public enum SessionDriverType 
    {
        DirectIO,
        IviC,
        IviCom,
        Vxipnp,
        Unknown
    }
}

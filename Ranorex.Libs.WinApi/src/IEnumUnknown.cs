/*
 * COM import of the IUnknown-based interface with this IID; it declares no methods.
 */
using System.Runtime.InteropServices;

namespace Ranorex.Libs.WinApi
{
    [ComImport]
    [Guid("00000100-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumUnknown
    {
    }
}

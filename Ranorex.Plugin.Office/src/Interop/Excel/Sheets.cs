// Stand-in: declaration of the Office COM type library (no package serves the Office primary interop assemblies);
// only the members this plug-in calls.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("000208D7-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Sheets : IEnumerable
    {
        int Count { get; }
        
        dynamic this[object Index] { get; }
    }
}

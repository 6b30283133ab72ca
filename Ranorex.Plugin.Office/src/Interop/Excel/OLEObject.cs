// Stand-in: declaration of the Office COM type library (no package serves the Office primary interop assemblies);
// only the members this plug-in calls.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("00020818-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface OLEObject
    {
        bool Enabled { get; }
        string Name { get; }
        object Object { get; }
        object OLEType { get; }
        string progID { get; }
        string SourceName { get; }
        bool Visible { get; }
        
        object Activate();
    }
}

// Stand-in: declaration of the Office COM type library (no package serves the Office primary interop assemblies);
// only the members this plug-in calls.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("000208D8-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Worksheet
    {
        Range Cells { get; }
        int Index { get; }
        string Name { get; }
        Names Names { get; }
        object Parent { get; }
        bool ProtectContents { get; }
        Shapes Shapes { get; }
        Range UsedRange { get; }
        XlSheetVisibility Visible { get; set; }
        
        void Activate();
        
        Range get_Range(object Cell1, object Cell2 = null);
    }
}

// Stand-in: declaration of the Office COM type library (no package serves the Office primary interop assemblies);
// only the members this plug-in calls.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("000208DA-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _Workbook
    {
        object ActiveSheet { get; }
        Application Application { get; }
        string CodeName { get; }
        string FullName { get; }
        string Name { get; }
        Names Names { get; }
        string Path { get; }
        bool ReadOnly { get; }
        bool Saved { get; }
        Windows Windows { get; }
        Sheets Worksheets { get; }
        
        void Activate();
        
        void Close(object SaveChanges, object Filename, object RouteWorkbook);
    }
}

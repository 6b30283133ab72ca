// Stand-in: declaration of the Office COM type library (no package serves the Office primary interop assemblies);
// only the members this plug-in calls.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("000208DB-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Workbooks : IEnumerable
    {
        Workbook get_Item(object Index);
        
        Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad);
    }
}

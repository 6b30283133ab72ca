// Stand-in: declaration of the Office COM type library (no package serves the Office primary interop assemblies);
// only the members this plug-in calls.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Extending IEnumerable lets callers walk a range with foreach.
    /// </summary>
    [ComImport, Guid("00020846-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Range : IEnumerable
    {
        /// <summary>
        /// Members typed dynamic, such as this one, Locked and RowHeight, are resolved at run time,
        /// so their result type depends on what the COM call returns.
        /// </summary>
        dynamic ColumnWidth { get; }
        int Column { get; }
        Range Columns { get; }
        int Count { get; }
        Range EntireColumn { get; }
        object Height { get; }
        object Left { get; }
        XlLocationInTable LocationInTable { get; }
        dynamic Locked { get; }
        int Row { get; }
        dynamic RowHeight { get; }
        Range Rows { get; }
        object Text { get; }
        object Top { get; }
        object Style { get; }
        object Value { get; }
        object Width { get; }
        Worksheet Worksheet { get; }
        
        /// <summary>
        /// ColumnIndex is optional, so a single-argument call like range[1] is allowed.
        /// </summary>
        Range this[object RowIndex, object ColumnIndex = null] { get; }
        
        object Activate();
        
        Range Find(object What, object After, object LookIn, object LookAt, object SearchOrder,
            XlSearchDirection SearchDirection, object MatchCase, object MatchByte, object SearchFormat);
        
        /// <summary>
        /// The parameterized AddressLocal property is exposed as a get_ method because C# cannot
        /// declare a property that takes arguments.
        /// </summary>
        string get_AddressLocal(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External,
            object RelativeTo);
        
        object Select();
    }
}

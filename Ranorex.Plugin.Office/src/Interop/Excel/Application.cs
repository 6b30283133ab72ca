// Stand-in: declaration of the Office COM type library (no package serves the Office primary interop assemblies);
// only the members this plug-in calls.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// This is a late-bound IDispatch interface. The CoClass attribute lets C# code write new
    /// Application(), which creates an ApplicationClass instance and returns it typed as this
    /// interface.
    /// </summary>
    [ComImport, Guid("000208D5-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        Workbook ActiveWorkbook { get; }
        /// <summary>
        /// AskToUpdateLinks and the other settable flags here change the state of the whole
        /// application, not just one workbook.
        /// </summary>
        bool AskToUpdateLinks { get; set; }
        string Caption { get; }
        bool DisplayAlerts { get; set; }
        bool EnableEvents { get; set; }
        /// <summary>
        /// The main window handle is returned as an int rather than an IntPtr.
        /// </summary>
        int Hwnd { get; }
        bool Interactive { get; set; }
        string Name { get; }
        bool ScreenUpdating { get; set; }
        string Version { get; }
        Workbooks Workbooks { get; }
        
        /// <summary>
        /// Only the first two ranges are required, because C# fills the remaining 28 parameters
        /// with their null defaults. A call such as Intersect(a, b) therefore compiles without
        /// listing the unused arguments.
        /// </summary>
        Range Intersect(Range Arg1, Range Arg2, object Arg3 = null, object Arg4 = null, object Arg5 = null, object Arg6 = null, object Arg7 = null, object Arg8 = null, object Arg9 = null, object Arg10 = null, object Arg11 = null, object Arg12 = null, object Arg13 = null, object Arg14 = null, object Arg15 = null, object Arg16 = null, object Arg17 = null, object Arg18 = null, object Arg19 = null, object Arg20 = null, object Arg21 = null, object Arg22 = null, object Arg23 = null, object Arg24 = null, object Arg25 = null, object Arg26 = null, object Arg27 = null, object Arg28 = null, object Arg29 = null, object Arg30 = null);
        
        /// <summary>
        /// Same optional-argument pattern as Intersect.
        /// </summary>
        Range Union(Range Arg1, Range Arg2, object Arg3 = null, object Arg4 = null, object Arg5 = null, object Arg6 = null, object Arg7 = null, object Arg8 = null, object Arg9 = null, object Arg10 = null, object Arg11 = null, object Arg12 = null, object Arg13 = null, object Arg14 = null, object Arg15 = null, object Arg16 = null, object Arg17 = null, object Arg18 = null, object Arg19 = null, object Arg20 = null, object Arg21 = null, object Arg22 = null, object Arg23 = null, object Arg24 = null, object Arg25 = null, object Arg26 = null, object Arg27 = null, object Arg28 = null, object Arg29 = null, object Arg30 = null);
        
        void Quit();
    }
}

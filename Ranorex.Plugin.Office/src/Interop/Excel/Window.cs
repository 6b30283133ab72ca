// Stand-in: declaration of the Office COM type library (no package serves the Office primary interop assemblies);
// only the members this plug-in calls.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("00020893-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Window
    {
        Range ActiveCell { get; }
        object ActiveSheet { get; }
        Application Application { get; }
        object Caption { get; }
        bool DisplayHeadings { get; }
        Range RangeSelection { get; }
        object Selection { get; }
        bool Visible { get; }
        Range VisibleRange { get; }
        dynamic Zoom { get; }
        
        object Activate();
        
        int PointsToScreenPixelsX(int Points);
        
        int PointsToScreenPixelsY(int Points);
        
        object RangeFromPoint(int x, int y);
        
        void ScrollIntoView(int Left, int Top, int Width, int Height, object Start);
    }
}

// Stand-in: declaration of the Office COM type library (no package serves the Office primary interop assemblies);
// only the members this plug-in calls.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("00024439-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Shape
    {
        string AlternativeText { get; }
        Microsoft.Office.Core.MsoAutoShapeType AutoShapeType { get; }
        ControlFormat ControlFormat { get; }
        XlFormControl FormControlType { get; }
        float Height { get; }
        float Left { get; }
        string Name { get; }
        OLEFormat OLEFormat { get; }
        XlPlacement Placement { get; }
        float Top { get; }
        Microsoft.Office.Core.MsoShapeType Type { get; }
        int Visible { get; }
        float Width { get; }
        int ZOrderPosition { get; }
        
        void Select(object Replace);
    }
}

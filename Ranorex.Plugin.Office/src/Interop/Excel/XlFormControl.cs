// Stand-in: declaration of the Office COM type library (no package serves the Office primary interop assemblies);
// only the members this plug-in calls.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlFormControl
    {
    }
}

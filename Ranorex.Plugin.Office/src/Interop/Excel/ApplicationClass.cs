// Stand-in: declaration of the Office COM type library (no package serves the Office primary interop assemblies);
// only the members this plug-in calls.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>The creatable spreadsheet application object (<c>new Application()</c>).</summary>
    [ComImport, Guid("00024500-0000-0000-C000-000000000046")]
    public class ApplicationClass
    {
    }
}

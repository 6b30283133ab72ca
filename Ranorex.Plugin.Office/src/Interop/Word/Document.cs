// Stand-in: declaration of the Office COM type library (no package serves the Office primary interop assemblies);
// only the members this plug-in calls.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    [ComImport, Guid("0002096B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Document
    {
        Application Application { get; }
        string CodeName { get; }
        string FullName { get; }
        string Name { get; }
        string Path { get; }
        bool ReadOnly { get; }
        bool Saved { get; }
        
        void Activate();
    }
}

// Stand-in of the IDE host's file operation delegate (ICSharpCode.Core, the IDE framework the add-ins plug into; no
// registry serves it): an operation on the named file.
namespace ICSharpCode.Core
{
    public delegate void NamedFileOperationDelegate(string fileName);
}

// Stand-in of the IDE host's file operation result (ICSharpCode.Core, the IDE framework the add-ins plug into; no
// registry serves it).
namespace ICSharpCode.Core
{
    public enum FileOperationResult
    {
        OK,
        Failed,
    }
}

// Stand-in of the IDE framework's dirty-state interface (ICSharpCode.SharpDevelop, not served): a view content or file
// with unsaved changes.
namespace ICSharpCode.SharpDevelop
{
    public interface ICanBeDirty
    {
        bool IsDirty { get; }
    }
}

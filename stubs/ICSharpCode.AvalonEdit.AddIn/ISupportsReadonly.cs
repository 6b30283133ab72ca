// Stand-in of the IDE framework's code editor add-in (ICSharpCode.AvalonEdit.AddIn, not served): a control of the code editor that follows the editor's read-only state.
namespace ICSharpCode.AvalonEdit.AddIn
{
    public interface ISupportsReadonly
    {
        bool IsReadOnly { get; set; }
    }
}

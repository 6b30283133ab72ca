// Stand-in of the IDE framework's text editor (ICSharpCode.SharpDevelop.Editor, not served): the editor of a code file
namespace ICSharpCode.SharpDevelop.Editor
{
    public interface ITextEditor
    {
    }
}

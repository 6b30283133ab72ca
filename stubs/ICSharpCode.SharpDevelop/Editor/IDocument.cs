// Stand-in of the IDE framework's text editor (ICSharpCode.SharpDevelop.Editor, not served): the text of an editor
namespace ICSharpCode.SharpDevelop.Editor
{
    public interface IDocument
    {
    }
}

// Stand-in of the IDE framework's text buffer (ICSharpCode.SharpDevelop, not served): a read-only text.
namespace ICSharpCode.SharpDevelop
{
    public interface ITextBuffer
    {
        string Text { get; }

        int TextLength { get; }

        ITextBuffer CreateSnapshot();
    }
}

// Stand-in of the IDE framework's language binding (ICSharpCode.SharpDevelop, not served): attached to each code editor of its files.
using ICSharpCode.SharpDevelop.Editor;

namespace ICSharpCode.SharpDevelop
{
    public interface ILanguageBinding
    {
        IFormattingStrategy FormattingStrategy { get; }

        void Attach(ITextEditor editor);

        void Detach();
    }
}

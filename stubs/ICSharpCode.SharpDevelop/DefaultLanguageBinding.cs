// Stand-in of the IDE framework's default language binding (ICSharpCode.SharpDevelop, not served): attaches nothing; the formatting strategy is the one it is given.
using ICSharpCode.SharpDevelop.Editor;

namespace ICSharpCode.SharpDevelop
{
    public class DefaultLanguageBinding : ILanguageBinding
    {
        public IFormattingStrategy FormattingStrategy { get; set; }

        public virtual void Attach(ITextEditor editor)
        {
        }

        public virtual void Detach()
        {
        }
    }
}

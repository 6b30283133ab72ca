// Stand-in of the IDE framework's default language binding (ICSharpCode.SharpDevelop, not served): attaches nothing.
using ICSharpCode.SharpDevelop.Editor;

namespace ICSharpCode.SharpDevelop
{
    public class DefaultLanguageBinding : ILanguageBinding
    {
        public virtual void Attach(ITextEditor editor)
        {
        }

        public virtual void Detach()
        {
        }
    }
}

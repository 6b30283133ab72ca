// Stand-in for AvalonEdit's TextArea (AvalonEdit is not served): holds the text view.
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit
{
    public sealed class TextArea
    {
        public TextView TextView { get; } = new TextView();
    }
}

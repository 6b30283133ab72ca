// Stand-in for AvalonEdit's VisualLineElement (AvalonEdit is not served): the shown part of a line
// whose text run properties a transformer may change.
using System.Windows.Documents;
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public sealed class VisualLineElement
    {
        internal VisualLineElement(Run run)
        {
            TextRunProperties = new VisualLineElementTextRunProperties(run);
        }

        public VisualLineElementTextRunProperties TextRunProperties { get; }
    }
}

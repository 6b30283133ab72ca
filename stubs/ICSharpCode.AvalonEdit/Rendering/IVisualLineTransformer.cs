// Stand-in for AvalonEdit's IVisualLineTransformer (AvalonEdit is not served): changes how one
// line of the document is shown.
using System.Windows.Documents;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public interface IVisualLineTransformer
    {
        void Transform(DocumentLine line, Run run);
    }
}

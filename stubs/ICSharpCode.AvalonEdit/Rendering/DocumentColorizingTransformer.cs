// Stand-in for AvalonEdit's DocumentColorizingTransformer (AvalonEdit is not served): a line is
// shown as one run, so a changed line part applies to that whole run.
using System;
using System.Windows.Documents;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public abstract class DocumentColorizingTransformer : IVisualLineTransformer
    {
        private Run current;

        public void Transform(DocumentLine line, Run run)
        {
            current = run;
            ColorizeLine(line);
            current = null;
        }

        protected abstract void ColorizeLine(DocumentLine line);

        protected void ChangeLinePart(int startOffset, int endOffset, Action<VisualLineElement> action)
        {
            action(new VisualLineElement(current));
        }
    }
}

// Stand-in for AvalonEdit's TextView (AvalonEdit is not served): builds one paragraph per document
// line and lets the line transformers paint it.
using System.Collections.Generic;
using System.Windows.Documents;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public sealed class TextView
    {
        public IList<IVisualLineTransformer> LineTransformers { get; } = new List<IVisualLineTransformer>();

        internal FlowDocument Render(TextDocument document)
        {
            var flow = new FlowDocument();
            foreach (var line in document.Lines)
            {
                var run = new Run(document.GetText(line));
                foreach (var transformer in LineTransformers)
                {
                    transformer.Transform(line, run);
                }

                flow.Blocks.Add(new Paragraph(run) { Margin = new System.Windows.Thickness(0) });
            }

            return flow;
        }
    }
}

// Stand-in for AvalonEdit's VisualLineElementTextRunProperties (AvalonEdit is not served): sets
// how the run of a line element is drawn.
using System.Windows.Documents;
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public sealed class VisualLineElementTextRunProperties
    {
        private readonly Run run;

        internal VisualLineElementTextRunProperties(Run run)
        {
            this.run = run;
        }

        public void SetForegroundBrush(Brush brush)
        {
            run.Foreground = brush;
        }
    }
}

// Stand-in of the IDE framework's workbench layout (ICSharpCode.SharpDevelop, not served): shows and hides the
// workbench's pads (a flag each; nothing is drawn).
using System.Linq;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class WorkbenchLayout : IWorkbenchLayout
    {
        readonly Workbench workbench;

        public WorkbenchLayout(Workbench workbench)
        {
            this.workbench = workbench;
        }

        public bool IsVisible(PadDescriptor padContent)
        {
            return padContent != null && padContent.IsVisible;
        }

        /// <summary>A pad is activated once it is shown (no window to focus here).</summary>
        public bool IsActivated(PadDescriptor content)
        {
            return IsVisible(content);
        }

        public void ActivatePad(PadDescriptor content)
        {
            workbench.ShowPad(content);
        }

        public void HidePad(PadDescriptor content)
        {
            content.IsVisible = false;
        }
    }
}

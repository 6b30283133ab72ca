// Stand-in of the IDE framework's workbench window (ICSharpCode.SharpDevelop, not served): holds one view content; the
// host shows no tabs.
using System;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class WorkbenchWindow : IWorkbenchWindow
    {
        readonly Workbench workbench;

        public WorkbenchWindow(Workbench workbench, IViewContent content)
        {
            this.workbench = workbench;
            ActiveViewContent = content;
            Title = content.TitleName;
        }

        public string Title { get; set; }

        public object Icon { get; set; }

        public bool IsLocked { get; set; }

        public IViewContent ActiveViewContent { get; }

        public event EventHandler CloseEvent;

        public void SelectWindow()
        {
            workbench.Activate(this);
        }

        public bool CloseWindow(bool force)
        {
            // A dirty view refuses an unforced close without asking here, whereas SharpDevelop
            // asks the user whether to save first.
            if (!force && ActiveViewContent.IsDirty)
            {
                return false;
            }
            workbench.Remove(this);
            CloseEvent?.Invoke(this, EventArgs.Empty);
            ActiveViewContent.Dispose();
            return true;
        }
    }
}

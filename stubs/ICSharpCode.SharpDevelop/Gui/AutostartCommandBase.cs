// Stand-in of the IDE framework fork's autostart command base (ICSharpCode.SharpDevelop, not served): an autostart
// command that acts when the workbench is created or unloaded and when the active view changes.
using System;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Gui
{
    public abstract class AutostartCommandBase : AbstractCommand
    {
        public override void Run()
        {
            WorkbenchSingleton.WorkbenchCreated += WorkbenchSingleton_WorkbenchCreated;
            WorkbenchSingleton.WorkbenchUnloaded += WorkbenchSingleton_WorkbenchUnloaded;
        }

        void WorkbenchSingleton_WorkbenchCreated(object sender, EventArgs e)
        {
            WorkbenchSingleton.WorkbenchCreated -= WorkbenchSingleton_WorkbenchCreated;
            WorkbenchSingleton.Workbench.ActiveViewContentChanged += Workbench_ActiveViewContentChanged;
            OnWorkbenchCreated();
        }

        void WorkbenchSingleton_WorkbenchUnloaded(object sender, EventArgs e)
        {
            WorkbenchSingleton.WorkbenchUnloaded -= WorkbenchSingleton_WorkbenchUnloaded;
            WorkbenchSingleton.Workbench.ActiveViewContentChanged -= Workbench_ActiveViewContentChanged;
            OnWorkbenchUnloaded();
        }

        void Workbench_ActiveViewContentChanged(object sender, EventArgs e)
        {
            OnActiveViewContentChanged();
        }

        protected virtual void OnWorkbenchCreated()
        {
        }

        protected virtual void OnWorkbenchUnloaded()
        {
        }

        protected virtual void OnActiveViewContentChanged()
        {
        }
    }
}

// Stand-in of the IDE framework's workbench access point (ICSharpCode.SharpDevelop, not served): the host sets the
// workbench it created; the workbench's service container is then registered with the host's service manager.
using ICSharpCode.Core.Services;

namespace ICSharpCode.SharpDevelop.Gui
{
    public static class WorkbenchSingleton
    {
        static IWorkbench workbench;

        public static IWorkbench Workbench
        {
            get { return workbench; }
            set
            {
                workbench = value;
                if (value != null && ServiceManager.Instance.GetService(typeof(ThreadSafeServiceContainer)) == null)
                {
                    ServiceManager.Instance.AddService(typeof(ThreadSafeServiceContainer), new ThreadSafeServiceContainer());
                }
            }
        }
    }
}

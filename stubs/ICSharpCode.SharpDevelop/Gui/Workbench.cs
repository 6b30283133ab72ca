// Stand-in of the IDE framework's workbench (ICSharpCode.SharpDevelop, not served): holds the open view contents (each
// in a workbench window) and the pads (the host's project browser, error list and properties pads and the add-ins'
// pads), tracks the active one and raises the workbench's events. No window is drawn.
// A class, not an interface: members of WPF types in an interface stop it from loading where WPF is missing (Mono).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Project;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class Workbench
    {
        readonly List<IWorkbenchWindow> windows = new List<IWorkbenchWindow>();
        readonly List<PadDescriptor> pads = new List<PadDescriptor>();
        IWorkbenchWindow activeWindow;

        public Workbench()
        {
            WorkbenchLayout = new WorkbenchLayout(this);
            // the host's own pads, always there
            pads.Add(new PadDescriptor(ProjectBrowserPad.Instance));
            pads.Add(new PadDescriptor(ErrorListPad.Instance));
            pads.Add(new PadDescriptor(new PropertyPad()));
        }

        // kept as object: a field of a WPF type would stop the class from loading where WPF is missing (Mono)
        object mainWindow;

        public System.Windows.Window MainWindow
        {
            get => (System.Windows.Window)mainWindow;
            set => mainWindow = value;
        }

        public IWin32Window MainWin { get; set; }

        public IWin32Window MainWin32Window => MainWin;

        public IWorkbenchLayout WorkbenchLayout { get; }

        public SdStatusBar StatusBar { get; } = new SdStatusBar();

        public IList<IViewContent> ViewContentCollection => windows.Select(w => w.ActiveViewContent).ToList();

        public IEnumerable<IViewContent> PrimaryViewContents => ViewContentCollection;

        public IList<PadDescriptor> PadContentCollection => pads;

        public IWorkbenchWindow ActiveWorkbenchWindow => activeWindow;

        public IViewContent ActiveViewContent => activeWindow?.ActiveViewContent;

        public object ActiveContent => ActiveViewContent;

        public bool IsNonCancellableClosing { get; private set; }

        public event EventHandler ActiveWorkbenchWindowChanged;
        public event EventHandler ActiveViewContentChanged;
        public event EventHandler ActiveContentChanged;
        public event ViewContentEventHandler ViewOpened;
        public event ViewContentEventHandler ViewClosed;

        public void ShowView(IViewContent content, bool switchToOpenedView)
        {
            var window = new WorkbenchWindow(this, content);
            windows.Add(window);
            content.WorkbenchWindow = window;
            ViewOpened?.Invoke(this, new ViewContentEventArgs(content));
            if (switchToOpenedView || activeWindow == null)
            {
                Activate(window);
            }
        }

        internal void Activate(IWorkbenchWindow window)
        {
            if (activeWindow == window)
            {
                return;
            }
            activeWindow = window;
            ActiveWorkbenchWindowChanged?.Invoke(this, EventArgs.Empty);
            ActiveViewContentChanged?.Invoke(this, EventArgs.Empty);
            ActiveContentChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void Remove(IWorkbenchWindow window)
        {
            windows.Remove(window);
            ViewClosed?.Invoke(this, new ViewContentEventArgs(window.ActiveViewContent));
            if (activeWindow == window)
            {
                activeWindow = null;
                Activate(windows.LastOrDefault());
            }
        }

        public void ShowPad(PadDescriptor content)
        {
            if (!pads.Contains(content))
            {
                pads.Add(content);
            }
            content.IsVisible = true;
        }

        public PadDescriptor GetPad(Type type)
        {
            return pads.FirstOrDefault(p => p.Class == type.FullName);
        }

        public bool CloseAllViews()
        {
            IsNonCancellableClosing = true;
            foreach (var window in windows.ToList())
            {
                window.CloseWindow(true);
            }
            IsNonCancellableClosing = false;
            return true;
        }
    }
}

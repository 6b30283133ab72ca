// Stand-in of the IDE framework's workbench (ICSharpCode.SharpDevelop, not served): the main window's view contents
// and pads.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IWorkbench
    {
        System.Windows.Window MainWindow { get; }
        IWin32Window MainWin { get; }
        IWorkbenchLayout WorkbenchLayout { get; }
        SdStatusBar StatusBar { get; }
        IList<IViewContent> ViewContentCollection { get; }
        IEnumerable<IViewContent> PrimaryViewContents { get; }
        IList<IWorkbenchWindow> WorkbenchWindowCollection { get; }
        IList<PadDescriptor> PadContentCollection { get; }
        IWorkbenchWindow ActiveWorkbenchWindow { get; }
        IViewContent ActiveViewContent { get; }
        object ActiveContent { get; }
        bool IsNonCancellableClosing { get; }
        event EventHandler ActiveWorkbenchWindowChanged;
        event EventHandler ActiveViewContentChanged;
        event EventHandler ActiveContentChanged;
        event EventHandler<ViewContentEventArgs> ViewOpened;
        event EventHandler<ViewContentEventArgs> ViewClosed;
        void ShowView(IViewContent content);
        void ShowView(IViewContent content, bool switchToOpenedView);
        void ShowPad(PadDescriptor content);
        PadDescriptor GetPad(Type type);
        bool CloseAllViews();
    }
}

// Stand-in of the IDE framework's workbench window (ICSharpCode.SharpDevelop, not served): the tab a view content is
// shown in.
using System;
using System.Windows.Media;

namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IWorkbenchWindow
    {
        string Title { get; set; }
        ImageSource Icon { get; set; }
        bool IsLocked { get; set; }
        IViewContent ActiveViewContent { get; }
        void SelectWindow();
        bool CloseWindow(bool force);
        event EventHandler CloseEvent;
    }
}

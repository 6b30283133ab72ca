// Stand-in of the IDE framework's workbench window (ICSharpCode.SharpDevelop, not served): the tab a view content is
// shown in. Its icon is typed object: a WPF type in an interface stops it from loading where WPF is missing (Mono).
using System;

namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IWorkbenchWindow
    {
        object Icon { get; set; }
        bool IsLocked { get; set; }
        IViewContent ActiveViewContent { get; }
        void SelectWindow();
        bool CloseWindow(bool force);
    }
}

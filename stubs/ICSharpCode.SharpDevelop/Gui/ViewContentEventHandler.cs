// Stand-in of the IDE framework's view-content event handler (ICSharpCode.SharpDevelop, not served): the workbench's
// view opened and closed events.
namespace ICSharpCode.SharpDevelop.Gui
{
    public delegate void ViewContentEventHandler(object sender, ViewContentEventArgs e);
}

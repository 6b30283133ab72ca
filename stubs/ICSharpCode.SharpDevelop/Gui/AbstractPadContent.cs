// Stand-in of the IDE framework's pad content base (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop.Gui
{
    public abstract class AbstractPadContent : IPadContent
    {
        public abstract object Control { get; }

        public virtual object InitiallyFocusedControl => null;

        public virtual void Dispose()
        {
        }

        public virtual void BringToFront()
        {
            var pad = WorkbenchSingleton.Workbench.GetPad(GetType());
            pad?.BringPadToFront();
        }
    }
}

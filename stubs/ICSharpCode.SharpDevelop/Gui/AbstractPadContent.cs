// Stand-in of the IDE framework's pad content base class (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop.Gui
{
    public abstract class AbstractPadContent : IPadContent
    {
        public abstract object Control { get; }

        public virtual void Dispose()
        {
        }
    }
}

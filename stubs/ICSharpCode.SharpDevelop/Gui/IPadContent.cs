// Stand-in of the IDE framework's pad content (ICSharpCode.SharpDevelop, not served).
using System;

namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IPadContent : IDisposable
    {
        object Control { get; }
        object InitiallyFocusedControl { get; }
    }
}

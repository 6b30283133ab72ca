// Stand-in of the IDE framework's view-content event data (ICSharpCode.SharpDevelop, not served).
using System;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class ViewContentEventArgs : EventArgs
    {
        public ViewContentEventArgs(IViewContent content)
        {
            Content = content;
        }

        public IViewContent Content { get; }
    }
}

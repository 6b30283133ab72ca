// Stand-in of the IDE framework's workbench interface (ICSharpCode.SharpDevelop, not served).
using System;

namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IWorkbench
    {
        IWorkbenchLayout WorkbenchLayout { get; }

        PadDescriptor GetPad(Type type);
    }
}

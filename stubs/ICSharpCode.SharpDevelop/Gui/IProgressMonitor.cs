// Stand-in of the IDE framework's progress monitor (ICSharpCode.SharpDevelop, not served).
using System;
using System.Threading;

namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IProgressMonitor : IDisposable
    {
        double Progress { get; set; }
        string TaskName { get; set; }
        CancellationToken CancellationToken { get; }
        IProgressMonitor CreateSubTask(double workAmount);
    }
}

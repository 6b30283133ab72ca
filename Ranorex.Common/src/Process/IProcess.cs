/*
 * Exposes a started process: its id, its exit code and whether it has exited, with blocking or
 * cancellable waits for the exit.
 */
using System.Threading;

namespace Ranorex.Common.Process
{
    /// <summary>
    /// A started process.
    /// </summary>
    public interface IProcess
    {
        int Id { get; }

        int ExitCode { get; }

        bool HasExited { get; }

        void WaitForExit();

        void WaitForExit(CancellationToken cancel);
    }
}

/*
 * Declares process operations: checking for a running process by name, starting processes directly
 * or as tasks, running one to an exit code within a timeout, opening URLs in default applications,
 * and killing or inspecting a started process.
 */
using System;
using System.Threading.Tasks;

namespace Ranorex.Common.Process
{
    /// <summary>
    /// Starts, runs and inspects processes.
    /// </summary>
    public interface IProcessService
    {
        bool IsProcessRunning(string processName);

        string GetCurrentProcessName();

        /// <summary>
        /// Each overload adds arguments, then a working directory, to the one before it; all of
        /// them return an IProcess handle.
        /// </summary>
        IProcess Start(string fileName);

        IProcess Start(string fileName, string arguments);

        IProcess Start(string fileName, string arguments, string workingDirectory);

        Task<IProcess> StartAsync(string fileName);

        Task<IProcess> StartAsync(string fileName, string arguments);

        Task<IProcess> StartAsync(string fileName, string arguments, string workingDirectory);

        int Run(string fileName, string arguments, TimeSpan timeout);

        /// <summary>
        /// Like the plain Run, but it also hands back output and error strings through out
        /// parameters.
        /// </summary>
        int Run(string fileName, string arguments, TimeSpan timeout, out string output, out string error);

        int Run(string fileName, string arguments, TimeSpan timeout, string workingDirectory);

        void LaunchInDefaultApplication(Uri url);

        void LaunchInDefaultApplication(string url);

        void KillProcess(IProcess p);

        string GetMainWindowTitleOfProcess(IProcess p);
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Ranorex.Common.Process
{
    /// <summary>
    /// Default process service, wrapping the Net process classes.
    /// </summary>
    public sealed class ProcessService : IProcessService
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessService"/> class.
        /// </summary>
        public ProcessService()
        {
        }
        #endregion

        /// <summary>
        /// Passing a path or URL to explorer.exe opens it with the application registered for it.
        /// </summary>
        private static readonly string Explorer = "explorer.exe";

        #region ProcessService custom methods
        /// <summary>
        /// Check whether the process with the given name is running.
        /// </summary>
        /// <param name="processName">The name of the process.</param>
        /// <returns><c>True</c> if the process is running, <c>false</c> otherwise.</returns>
        public bool IsProcessRunning(string processName)
        {
            // GetProcessesByName expects the name without an extension, e.g. "notepad" rather than
            // "notepad.exe".
            return Enumerable.Any(System.Diagnostics.Process.GetProcessesByName(processName));
        }

        /// <summary>
        /// Check current process name
        /// </summary>
        /// <returns>Current process name</returns>
        public string GetCurrentProcessName()
        {
            return System.Diagnostics.Process.GetCurrentProcess().ProcessName;
        }
        #endregion
        #region IProcessService Members

        /// <summary>
        /// Starts a process with arguments.
        /// </summary>
        /// <param name="fileName">The name of the process/exe</param>
        /// <returns>Returns <see cref="IProcess"/>.</returns>
        public IProcess Start(string fileName)
        {
            // Shell execution lets fileName be a document or URL opened by its associated
            // application, and no output can be redirected. Process.Start can return null when no
            // new process is started, e.g. when a running instance takes the document.
            return new Process(System.Diagnostics.Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true }));
        }

        /// <summary>
        /// Starts a process with arguments.
        /// </summary>
        /// <param name="fileName">The name of the process/exe.</param>
        /// <param name="arguments">The command-line arguments of the process.</param>
        /// <returns>Returns <see cref="IProcess"/>.</returns>
        public IProcess Start(string fileName, string arguments)
        {
            return new Process(System.Diagnostics.Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = true }));
        }

        /// <summary>
        /// Starts a process with arguments and set the working directory.
        /// </summary>
        /// <param name="fileName">The name of the process/exe.</param>
        /// <param name="arguments">The command-line arguments of the process.</param>
        /// <param name="workingDirectory">The working directory</param>
        /// <returns>Returns <see cref="IProcess"/>.</returns>
        public IProcess Start(string fileName, string arguments, string workingDirectory)
        {
            return new Process(System.Diagnostics.Process.Start(new ProcessStartInfo(fileName, arguments) { WorkingDirectory = workingDirectory, UseShellExecute = true }));
        }

        /// <summary>
        /// Starts a process async
        /// </summary>
        /// <param name="fileName">File name for the executable</param>
        /// <returns></returns>
        public Task<IProcess> StartAsync(string fileName)
        {
            // The returned task completes when the process exits, not when it starts.
            return StartAsyncInternal(new ProcessStartInfo
            {
                FileName = fileName,
                UseShellExecute = true
            });
        }

        /// <summary>
        /// Starts a process with arguments async
        /// </summary>
        /// <param name="fileName">The name of the process/exe.</param>
        /// <param name="arguments">The command-line arguments of the process.</param>
        public Task<IProcess> StartAsync(string fileName, string arguments)
        {
            return StartAsyncInternal(new ProcessStartInfo
            {
                FileName = fileName,
                Arguments = arguments,
                UseShellExecute = true
            });
        }

        /// <summary>
        /// Starts a process with arguments and set the working directory async.
        /// </summary>
        /// <param name="fileName">The name of the process/exe.</param>
        /// <param name="arguments">The command-line arguments of the process.</param>
        /// <param name="workingDirectory">The working directory</param>
        public Task<IProcess> StartAsync(string fileName, string arguments, string workingDirectory)
        {
            return StartAsyncInternal(new ProcessStartInfo
            {
                FileName = fileName,
                Arguments = arguments,
                WorkingDirectory = workingDirectory,
                UseShellExecute = true,

            });
        }

        /// <summary>
        /// Runs a process with arguments in short way (waiting for exit, piping output).
        /// </summary>
        /// <param name="fileName">The name of the process/exe.</param>
        /// <param name="arguments">The command-line arguments of the process.</param>
        /// <param name="timeout"></param>
        /// <returns>Returns exit code.</returns>
        public int Run(string fileName, string arguments, TimeSpan timeout)
        {
            string error;
            string output;
            return Run(fileName, arguments, timeout, out output, out error);
        }

        /// <summary>
        /// Runs a process with arguments in short way (waiting for exit, piping output).
        /// </summary>
        /// <param name="fileName">The name of the process/exe.</param>
        /// <param name="arguments">The command-line arguments of the process.</param>
        /// <param name="timeout"></param>
        /// <param name="output">Contains the std output</param>
        /// <param name="error">Contains the std error</param>
        /// <returns>Returns exit code.</returns>
        public int Run(string fileName, string arguments, TimeSpan timeout, out string output, out string error)
        {
            var pr = new ProcessRunner(fileName, arguments);
            // The process runs hidden, with no PATH additions, in the folder of fileName. On
            // timeout a TimeoutException is thrown and no output is returned.
            int exitCode = pr.RunShortProcess(false, timeout, new List<string>());

            output = pr.ProcessRunOutput;
            error = pr.ProcessRunError;

            return exitCode;
        }

        /// <summary>
        /// Runs a process with arguments in short way (waiting for exit, piping output).
        /// </summary>
        /// <param name="fileName">The name of the process/exe.</param>
        /// <param name="arguments">The command-line arguments of the process.</param>
        /// <param name="timeout"></param>
        /// <param name="workingDirectory">The working directory of the process.</param>
        /// <returns>Returns exit code.</returns>
        public int Run(string fileName, string arguments, TimeSpan timeout, string workingDirectory)
        {
            var pr = new ProcessRunner(fileName, arguments);
            // Runs in workingDirectory instead. Output and error are collected by the runner but
            // not returned.
            return pr.RunShortProcess(false, timeout, new List<string>(), workingDirectory);
        }

        /// <summary>
        /// Launch an URL in the users default browser.
        /// </summary>
        /// <param name="url">The URL to launch.</param>
        public void LaunchInDefaultApplication(Uri url)
        {
            LaunchInDefaultApplication(url.ToString());
        }

        /// <summary>
        /// Launch a file or directory in explorer.exe.
        /// </summary>
        /// <param name="url">The url or path</param>
        public void LaunchInDefaultApplication(string url)
        {
            // The argument is quoted so that a path containing spaces reaches explorer.exe as one
            // argument.
            var escaped = Escape(url);
            System.Diagnostics.Process.Start(new ProcessStartInfo(Explorer, escaped) { UseShellExecute = true });
        }


        /// <summary>
        /// Kills a process.
        /// </summary>
        /// <param name="p">The process with id.</param>
        public void KillProcess(IProcess p)
        {
            // GetProcessById throws ArgumentException when no process has that id, e.g. after it
            // has exited.
            System.Diagnostics.Process.GetProcessById(p.Id).Kill();
        }

        /// <summary>
        /// Get the main window title from a process
        /// </summary>
        /// <param name="p">The process with id.</param>
        /// <returns>Window title</returns>
        public string GetMainWindowTitleOfProcess(IProcess p)
        {
            var process = System.Diagnostics.Process.GetProcessById(p.Id);
            return process.MainWindowTitle;

        }

        #endregion

        /// <summary>
        /// C:\My Files\a.txt becomes "C:\My Files\a.txt" with quotes. Text already starting with a
        /// quote is left as is, and null throws.
        /// </summary>
        private static string Escape(string url)
        {
            if (!url.StartsWith("\""))
            {
                return string.Format("\"{0}\"", url);
            }
            return url;
        }

        /// <summary>
        /// Errors from Start are thrown synchronously rather than faulting the task. The exited
        /// process is handed over undisposed, so its exit code can still be read.
        /// </summary>
        private Task<IProcess> StartAsyncInternal(ProcessStartInfo startInfo)
        {
            var tcs = new TaskCompletionSource<IProcess>();
            var p = new System.Diagnostics.Process
            {
                StartInfo = startInfo,
                EnableRaisingEvents = true
            };

            // This handler fires only because EnableRaisingEvents is set above.
            p.Exited += (sender, args) =>
            {
                tcs.SetResult(new Process(p));
            };
            if (!p.Start())
            {
                p.Dispose();
                tcs.SetResult(null);
            }

            return tcs.Task;
        }
    }
}

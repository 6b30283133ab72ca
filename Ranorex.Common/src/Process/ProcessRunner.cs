using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace Ranorex.Common.Process
{
    /// <summary>
    /// Wraps a System.Diagnostics.Process and provides easier access to the process' output.
    /// </summary>
    public sealed class ProcessRunner : IDisposable
    {
        #region EventArgsClasses

        /// <summary>
        /// Provides data for the OutputTagFound event
        /// </summary>
        public class OutputTagFoundArgs : EventArgs
        {
            /// <summary>
            /// The OutputTag
            /// </summary>
            public string OutputTag { get; set; }
        }

        /// <summary>
        /// Provides data for the ProcessExit event
        /// </summary>
        public class ProcessExitEventArgs : EventArgs
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ProcessExitEventArgs"/> class.
            /// </summary>
            /// <param name="exitCode">The exit code of the process during exit.</param>
            public ProcessExitEventArgs(int exitCode)
            {
                ExitCode = exitCode;
            }

            /// <summary>
            /// Returns the ExitCode
            /// </summary>
            public int ExitCode { get; protected set; }
        }

        #endregion

        #region delegates

        /// <summary>
        /// A delegate for events on process output
        /// </summary>
        public event DataReceivedEventHandler OutputDataReceivedEvent = delegate { };

        /// <summary>
        /// A delegate for events on process errors
        /// </summary>
        public event DataReceivedEventHandler ErrorDataReceivedEvent = delegate { };

        /// <summary>
        /// A delegate for events on searched output tag has been found
        /// </summary>
        public event EventHandler<OutputTagFoundArgs> ProcessRunnerOutputTagFoundEvent;

        /// <summary>
        /// A delegate for events on process exit
        /// </summary>
        public event EventHandler<ProcessExitEventArgs> ProcessExitedEvent;

        #endregion

        #region Fields

        /// <summary>
        /// The key is looked up in ProcessStartInfo.EnvironmentVariables. On Windows that
        /// collection compares names case-insensitively, so this also matches "PATH".
        /// </summary>
        private const string PathEnvVarName = "Path";
        private const string PathEnvVarSeparator = ";";

        private readonly string arguments;
        private readonly string command;
        /// <summary>
        /// Both buffers collect every line received during the run, each followed by
        /// Environment.NewLine. For example, lines "a" and "b" read back as "a\r\nb\r\n".
        /// </summary>
        private readonly StringBuilder processRunOutput = new StringBuilder();
        private readonly StringBuilder processRunError = new StringBuilder();

        /// <summary>
        /// This is null when the two-argument constructor was used, and then no tag search takes
        /// place.
        /// </summary>
        private readonly string[] outputTagsToSearchFor;

        /// <summary>
        /// RunShortProcess leaves this set after disposing the process. That is what makes a second
        /// short run on the same instance throw.
        /// </summary>
        private System.Diagnostics.Process process;

        #endregion

        #region public properties

        /// <summary>
        /// Action used to log errors of the process run
        /// </summary>
        public Action<string> LogError { get; set; } = _ => { };

        /// <summary>
        /// Action used to log the output of the process run
        /// </summary>
        public Action<string> LogDebug { get; set; } = _ => { };

        /// <summary>
        /// Returns the content of all STDOUT read from the process
        /// </summary>
        public string ProcessRunOutput
        {
            get { return processRunOutput.ToString(); }
        }

        /// <summary>
        /// Returns the content of all STDERR read from the process
        /// </summary>
        public string ProcessRunError
        {
            get { return processRunError.ToString(); }
        }

        /// <summary>
        /// Returns the Process that's associated with the ProcessRunner Object
        /// </summary>
        public System.Diagnostics.Process Process
        {
            get { return process; }
        }

        /// <summary>
        /// Flag that indicates whether a short process should blocks until there are no open stream anymore when taking STDOUT and STDERR
        /// </summary>
        public bool ShortRunWaitsUntilStreamsAreClosed { get; set; }

        /// <summary>
        /// An additional custom user object
        /// </summary>
        public object UserObject { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessRunner"/> class. The process will be stopped with the default timeout of the underlying process framework.
        /// </summary>
        /// <param name="command">The filepath to the executeable to start the process</param>
        /// <param name="arguments">Arguments passed to the executeable</param>
        public ProcessRunner(string command, string arguments)
        {
            this.command = command;
            this.arguments = arguments;
            // By default a short run waits until both streams report their end, so
            // ProcessRunOutput is complete when it returns.
            ShortRunWaitsUntilStreamsAreClosed = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessRunner"/> class. The process will be stopped with the default timeout of the underlying process framework.
        /// </summary>
        /// <param name="command">The filepath to the executeable to start the process</param>
        /// <param name="arguments">Arguments passed to the executeable</param>
        /// <param name="outputTagsToSearchFor">Output of the process is scanned for the string/s given here, if the string is detected, the event <see cref="ProcessRunnerOutputTagFoundEvent"/> is called</param>
        public ProcessRunner(string command, string arguments, params string[] outputTagsToSearchFor) : this(command, arguments)
        {
            // Calling with no tags gives an empty array, not null, so each output line is checked
            // against zero tags.
            this.outputTagsToSearchFor = outputTagsToSearchFor;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Executes a command string prepended by the user
        /// </summary>
        /// <param name="cmd">The command to execute</param>
        public void ExecuteCommand(string cmd)
        {
            // This needs a started process. Before a Run method has been called, process is null
            // and this line throws.
            process.StandardInput.WriteLine(cmd);
        }

        /// <summary>
        /// Sends a single string to the STDIN stream of the process
        /// </summary>
        /// <param name="toSend">The string to send</param>
        public void SendStdInput(string toSend)
        {
            // A newline is appended unless already present, so "exit" is written as "exit\r\n".
            // Text ending in a bare "\n" also gets "\r\n" appended. A null string throws.
            toSend += toSend.EndsWith(Environment.NewLine) ? "" : Environment.NewLine;
            process.StandardInput.Write(toSend);
        }

        /// <summary>
        /// Starts a short (blocking) process
        /// </summary>
        /// <param name="showWindow">Indicates whether to show or hide the command window</param>
        /// <param name="timeout">Contains the timeout to wait for the application to finish. End process if timeout is reached.W</param>
        /// <param name="appendToPath">Additional locations to extent the PATH environment variable</param>
        /// <returns></returns>
        public int RunShortProcess(bool showWindow, TimeSpan timeout, IList<string> appendToPath)
        {
            // The working directory is the folder of the command, e.g. "C:\tools\app.exe" runs in
            // "C:\tools".
            return RunShortProcess(showWindow, timeout, appendToPath, GetDirName());
        }

        /// <summary>
        /// Starts a background (non-blocking) process
        /// </summary>
        /// <param name="showWindow">Indicates whether to show or hide the command window</param>
        /// <param name="appendToPath">Additional locations to extent the PATH environment variable</param>
        public void RunBackgroundProcess(bool showWindow, IList<string> appendToPath)
        {
            // No working directory is set, so the child starts in the caller's current directory.
            var start = new ProcessStartInfo(command)
            {
                Arguments = arguments,
                CreateNoWindow = !showWindow,
                UseShellExecute = false,
                RedirectStandardOutput = true, RedirectStandardError = true,
                RedirectStandardInput = true
            };

            // UseShellExecute must stay false, because starting with a changed environment and
            // shell execution throws.
            ModifyPathEnvVariable(appendToPath, ref start);

            // EnableRaisingEvents is required for Exited, and therefore for ProcessExitedEvent, to
            // fire.
            var proc = new System.Diagnostics.Process{StartInfo = start, EnableRaisingEvents = true};

            proc.OutputDataReceived += OnProcessOutputDataReceived;
            proc.ErrorDataReceived += OnProcessErrorDataReceived;
            proc.Exited += OnProcessExited;

            // The field is assigned before Start so that Terminate and OnProcessExited, which read
            // it, see this process even if it exits at once.
            process = proc;
            try
            {
                proc.Start();
            }
            catch (Win32Exception ex)
            {
                // Start throws Win32Exception for a missing or inaccessible file; it is kept as
                // the inner exception.
                throw new Exception(string.Format("Failed to launch '{0}' with arguments '{1}' because the specified executeable was not found or couldn't be accessed", command, arguments), ex);
            }

            // Reading must begin after Start, and both redirected streams must be drained. A child
            // writing to an unread pipe can block once the pipe fills.
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();
        }

        /// <summary>
        /// Terminates a running process.
        /// </summary>
        public void Terminate()
        {
            // Repeated calls do nothing once process is null. After this the single-use check in
            // RunShortProcess passes again.
            if (process != null)
            {
                try
                {
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                }
                catch (InvalidOperationException)
                {
                    // The process was never started or has already been disposed.
                }

                process.Dispose();
                process = null;
            }
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            Terminate();
        }

        /// <summary>
        /// Blocks until the process exits and, with ShortRunWaitsUntilStreamsAreClosed, until both
        /// streams close; each wait is limited by timeout. The waits add up: with a 10 s timeout,
        /// exit may take 10 s and each stream up to 10 s more, 30 s in all. It returns the exit
        /// code or throws TimeoutException.
        /// </summary>
        internal int RunShortProcess(bool showWindow, TimeSpan timeout, IList<string> appendToPath, string workingDir)
        {
            // A runner is single-use here. process stays non-null after a run unless Terminate
            // cleared it.
            if (process != null)
                throw new InvalidOperationException("It is not allowed to use the same process runner for multiple process runs. " +
                    "Instantiate a new process runner to rerun a process.");

            var start = new ProcessStartInfo(command)
            {
                WorkingDirectory = workingDir,
                Arguments = arguments,
                CreateNoWindow = !showWindow,
                UseShellExecute = false,
                RedirectStandardOutput = true, RedirectStandardError = true,
                RedirectStandardInput = true
            };

            ModifyPathEnvVariable(appendToPath, ref start);

            process = new System.Diagnostics.Process() { StartInfo = start, EnableRaisingEvents = true };
            // Each handle is set when its stream delivers the null line that marks its end.
            using (var outputWaitHandle = new ManualResetEvent(false))
            using (var errorWaitHandle = new ManualResetEvent(false))
            {
                DataReceivedEventHandler outputReceivedEventHandler = (sender, e) =>
                {
                    // A null Data value is only an end signal and is not forwarded, so buffers and
                    // subscribers see real lines only.
                    if (e.Data == null)
                    {
                        outputWaitHandle.Set();
                    }
                    else
                    {
                        OnProcessOutputDataReceived(sender, e);
                    }
                };

                DataReceivedEventHandler errorReceivedEventHandler = (sender, e) =>
                {
                    if (e.Data == null)
                    {
                        errorWaitHandle.Set();
                    }
                    else
                    {
                        OnProcessErrorDataReceived(sender, e);
                    }
                };

                try
                {
                    process.OutputDataReceived += outputReceivedEventHandler;
                    process.ErrorDataReceived += errorReceivedEventHandler;
                    try
                    {
                        process.Start();
                    }
                    catch (Win32Exception ex)
                    {
                        // The error is logged before wrapping, so LogError gets it even if the
                        // caller swallows the exception.
                        LogError(ex.ToString());
                        throw new Exception(string.Format("Failed to launch '{0}' with arguments '{1}' because the specified executeable was not found or couldn't be accessed", command, arguments), ex);
                    }

                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();

                    // TotalMilliseconds is truncated to int, so 2.5 s waits 2500 ms.
                    // Timeout.InfiniteTimeSpan gives -1, which waits without limit.
                    if (process.WaitForExit((int)timeout.TotalMilliseconds))
                    {
                        // With the flag set, both end signals are required, each with the full
                        // timeout. The && skips the error wait once the output wait fails. A
                        // stream still open then leads to the TimeoutException below, even though
                        // the process has exited.
                        if (!ShortRunWaitsUntilStreamsAreClosed || outputWaitHandle.WaitOne(timeout) && errorWaitHandle.WaitOne(timeout))
                        {
                            if (!ShortRunWaitsUntilStreamsAreClosed &&
                                (!outputWaitHandle.WaitOne(TimeSpan.FromSeconds(1))
                                || !errorWaitHandle.WaitOne(TimeSpan.FromSeconds(1))))
                            {
                                // the streams are still open, the exit code is returned anyway
                            }

                            // ExitCode is read before Dispose, because a disposed Process no
                            // longer provides it.
                            var exitCode = process.ExitCode;
                            process.Dispose();
                            return exitCode;
                        }

                    }

                    // Reached when the process outlives the timeout, or when a stream stays open
                    // past it while the flag is set.
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                    process.Dispose();
                    throw new TimeoutException(string.Format("Process did not finish within the specified timeout of '{0}'." , timeout));
                }
                finally
                {
                    // The handlers are detached on every path, including a failed Start or a
                    // timeout, before the using blocks dispose the wait handles. Late stream
                    // events then cannot call Set on a disposed handle.
                    process.OutputDataReceived -= outputReceivedEventHandler;
                    process.ErrorDataReceived -= errorReceivedEventHandler;
                }
            }
        }

        /// <summary>
        /// Each entry is appended after the inherited PATH with ";". For example, "C:\Windows" plus
        /// ["C:\a", "C:\b"] gives "C:\Windows;C:\a;C:\b". Without an inherited PATH the result
        /// starts with ";". An empty list leaves the value unchanged, and a null list throws.
        /// </summary>
        static void ModifyPathEnvVariable(IList<string> additional, ref ProcessStartInfo info)
        {
            string currentValue = info.EnvironmentVariables[PathEnvVarName];
            foreach (string path in additional)
            {
                currentValue = string.Concat(currentValue, PathEnvVarSeparator, path);
            }

            // The key is removed and added again because Add throws when the key already exists.
            info.EnvironmentVariables.Remove(PathEnvVarName);
            info.EnvironmentVariables.Add(PathEnvVarName, currentValue);
        }

        /// <summary>
        /// Throws when GetDirectoryName yields null, which happens for a null command or a root
        /// path such as "C:\".
        /// </summary>
        private string GetDirName()
        {
            string p = System.IO.Path.GetDirectoryName(command);
            if (p == null)
            {
                throw new NullReferenceException("p");
            }
            return p;
        }

        #endregion

        #region private process handlers

        /// <summary>
        /// These handlers run on the threads of the asynchronous stream readers, not on the thread
        /// that started the process.
        /// </summary>
        private void OnProcessErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            processRunError.AppendLine(e.Data);
            LogDebug(System.IO.Path.GetFileNameWithoutExtension(command) + " " + arguments + ": " + e.Data);
            // The output and error events start with an empty delegate, so they are raised without
            // a null check. The tag and exit events have no such default and are checked.
            ErrorDataReceivedEvent(sender, e);
        }

        private void OnProcessOutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            processRunOutput.AppendLine(e.Data);
            LogDebug(System.IO.Path.GetFileNameWithoutExtension(command) + e.Data);
            // Search for output tags and notify
            if (outputTagsToSearchFor != null)
            {
                foreach (var tag in outputTagsToSearchFor)
                {
                    // A matching tag fires once per line, however often it occurs in that line,
                    // and tags fire in array order. A null tag makes Contains throw.
                    if (e.Data != null && e.Data.Contains(tag))
                    {
                        if (ProcessRunnerOutputTagFoundEvent!=null )
                        {
                            ProcessRunnerOutputTagFoundEvent(this,new OutputTagFoundArgs(){OutputTag = tag});
                        }
                    }
                }
            }
            OutputDataReceivedEvent(sender, e);
        }

        private void OnProcessExited(object sender, EventArgs e)
        {
            if (ProcessExitedEvent != null)
            {
                // ExitCode is readable here because Exited is raised only after the process has
                // ended.
                var processExitEventArgs = new ProcessExitEventArgs(process.ExitCode);
                ProcessExitedEvent(this, processExitEventArgs);
            }
        }

        #endregion
    }
}

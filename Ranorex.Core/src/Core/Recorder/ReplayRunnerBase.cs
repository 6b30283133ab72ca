using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using Ranorex.Core.Ipc;
using Ranorex.Core.Remote;
using Ranorex.Core.Testing;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
#pragma warning disable format

namespace Ranorex.Core.Recorder
{
    using DateTime = System.DateTime;
    using Path = System.IO.Path;
    public abstract class ReplayRunnerBase : IReplayRunner
    {
        /// <summary>
        /// Default platform to compile the replay for
        /// </summary>
        public static readonly string DefaultPlatform = IntPtr.Size == 4 ? "x86" : "AnyCPU";

        /// <summary>
        /// The compiler version to generate code for
        /// </summary>
        public static readonly string DefaultCompilerVersion = CodeDomUtil.NewestInstalledCompilerVersion ?? "v4.0";

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public ReplayRunnerBase()
        {
            Platform = DefaultPlatform;
            Language = CodeGenLanguage.CSharp;
            CompilerVersion = DefaultCompilerVersion;
        }

        #region ReplayRunner Interface
        /// <summary>
        /// Event for signalling that the replay has started
        /// </summary>
        public event EventHandler ReplayStarted;

        /// <summary>
        /// The platform to compile the replay for
        /// </summary>
        public string Platform { get; set; }

        /// <summary>
        /// The compiler version to generate code for
        /// </summary>
        public string CompilerVersion { get; set; }

        /// <summary>
        /// Event for signaling that the replay has stopped
        /// </summary>
        public event EventHandler<ReplayStoppedEventArgs> ReplayStopped;

        /// <summary>
        /// Event for signaling that the replay process is about to be started.
        /// </summary>
        public event EventHandler<ProcessStartingEventArgs> ProcessStarting;

        /// <summary>
        /// Event for signaling that the replay process was started.
        /// </summary>
        public event EventHandler<ProcessStartedEventArgs> ProcessStarted;

        /// <summary>
        /// Event for signaling that the replay process is about to be stopped.
        /// </summary>
        public event EventHandler<ProcessStoppingEventArgs> ProcessStopping;

        /// <summary>
        /// The name of the replay log file
        /// </summary>
        public string LogFileName
        {
            get { return targetLogName; }
        }

        /// <summary>
        /// The error that caused the last replay to fail
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            protected set
            {
                errorMessage = value;
            }
        }

        /// <summary>
        /// The replay's programming language
        /// </summary>
        public CodeGenLanguage Language { get; set; }

        /// <summary>
        /// The replay process
        /// </summary>
        public Process ReplayProcess
        {
            get { return replayProcess; }
            set { replayProcess = value; }
        }

        /// <summary>
        /// The report level to pass the replay process.
        /// If this reference is <c>null</c> no command line option is passed
        /// to the replay process.
        /// </summary>
        public ReportLevel? ReportLevel { get; set; }

        private bool errorsAlreadyHandled = false;
        /// <summary>
        /// Flag indicating whether a replay is currently running.
        /// </summary>
        public bool Running
        {
            get { return running; }
        }

        /// <summary>
        /// The name and full path of the replay executable
        /// </summary>
        public string TargetFileName
        {
            get { return targetFileName_; }
        }

        /// <summary>
        /// Runs the replay process
        /// </summary>
        public virtual void Run(IList<int> indices, IList<string> additionalSourceFilenames, bool ignoreLoop)
        {
            if (!Running)
            {
                string actualPlatform;
                ProcessStartInfo psi;

                try
                {
                    CompileReplayCode(
                        indices,
                        additionalSourceFilenames,
                        exportFilename: null,
                        createConsoleExe: false,
                        actualPlatform: out actualPlatform);
                }
                catch (Exception exc)
                {
                    if (errorMessage == null)
                    {
                        this.errorMessage = Libs.ExceptionHelper.GetExceptionFullMessage(exc);
                    }

                    OnReplayStopped(this.errorMessage, false, -1, compilerErrors_);
                    return;
                }

                // just to be sure we don't have multiple instances of the replay process running
                StopReplayProcess();

                if (Win32.IsWin8OrLater() &&
                    !Win32.IsCurrentProcessElevated() &&
                    Configuration.Current.Tools.UseUiaLauncher &&
                    Paths.TryGetUiaLauncherPath(actualPlatform.ToLowerInvariant() == "x86", out var uiaLauncherPath))
                {
                    psi = new ProcessStartInfo(uiaLauncherPath, $"\"{targetFileName_.Trim('"')}\"");
                }
                else
                {
                    psi = new ProcessStartInfo(targetFileName_);
                }

                psi.UseShellExecute = true;
                psi.WorkingDirectory = System.IO.Path.GetDirectoryName(targetFileName_);

                if (this.ReportLevel.HasValue)
                {
                    psi.Arguments = $"/reportlevel:{this.ReportLevel}";
                }

                psi.Arguments = $"{psi.Arguments} /net10Launcher".Trim();
                psi.Arguments = psi.Arguments.WithRanorexTestExecCommandLineSwitches();

                // ProcessStarting may override the process to start
                OnProcessStarting(psi);
            }
        }

        /// <summary>
        /// Aborts a running replay process.
        /// </summary>
        public virtual void Abort()
        {
            if (Running)
            {
                StopReplayProcess();
            }
        }

        /// <summary>
        /// Compiles the replay process
        /// </summary>
        /// <param name="targetExeName">The name and full path of the replay
        /// process executable to create</param>
        /// <param name="assemblyReference">The code of the recording to replay</param>
        /// <param name="logName">The name of the log file for the report (e.g.
        /// 'RanorexRecorderReport.rxlog')</param>
        /// <param name="rootNamespace">The root namespace of the assembly</param>
        /// <param name="actualPlatform">Receives the actual platform the replay runner was compiled for</param>
        public void CompileReplayRunner(string targetExeName, string assemblyReference, string logName,
            string rootNamespace, out string actualPlatform)
        {
            targetFileName_ = targetExeName;
            targetLogName = logName;

            string startUpTemplate;

            if (Language == CodeGenLanguage.CSharp)
            {
                startUpTemplate = GetCSStartupCodeTemplate();
            }
            else if (Language == CodeGenLanguage.VBNet)
            {
                startUpTemplate = GetVBStartupCodeTemplate();
            }
            else
            {
                throw new RanorexException("Replay language '" + Language.ToString() +
                    "' is not supported for recorder replay.");
            }

            // Note: Don't create a debug file for the replay process as it would be
            // locked and could not be deleted after the replay was done.

            CompilerParameters parameters = new CompilerParameters();
            SetDefaultCompileParameters(parameters, null, false, false, out actualPlatform);

            // add referenced assembly
            parameters.ReferencedAssemblies.Add(assemblyReference);

            // add referenced plugin assemblies
            this.AddReferencesToParameter(parameters);

            // get those assemblies referenced (may be different from AppDomain.CurrentDomain.GetAssemblies())
            var assemblies = GetRootedReferencedAssemblies(parameters);

            startUpTemplate = BuildStartUpCode(startUpTemplate, rootNamespace);

            // get the referenced assemblies
            var referencedAssemblies =
                assemblies
                .Where(a => ReplayRunner.IsUsefulRecorderReferencedAssembly(a))
                .ToList();

            // add the referenced assemblies to the startup code
            startUpTemplate = AddReferencedAssembliesToStartUpCode(startUpTemplate, referencedAssemblies);

            // compile an assembly with our dynamic startup code
            CompilerResults results = this.CompileAssembly(parameters, new string[] { startUpTemplate }, false);
            CheckCompilerResults(results);
        }

        /// <summary>
        /// Signals that the replay process has been started.
        /// </summary>
        /// <param name="process">The started replay process.</param>
        public void FireProcessStarted(Process process)
        {
            OnProcessStarted(replayProcess);
        }

        /// <summary>
        /// Signals that the replay process failed to start, stops the replay.
        /// </summary>
        public void FireReplayFailedToStart()
        {
            OnReplayFailedToStart();
        }

        /// <summary>
        /// Signals that the replay process exited with the given exit code.
        /// </summary>
        /// <param name="exitCode">The exit code of the process.</param>
        public void FireReplayProcessExited(int exitCode)
        {
            OnReplayProcessExited(exitCode);
        }

        #endregion

        #region Protected/Overridden methods

        /// <summary>
        /// Builds the start-up code for the replay.
        /// </summary>
        /// <param name="startUpTemplate">The language specific start-up code template.</param>
        /// <param name="rootNamespace">The root namespace.</param>
        /// <param name="runnerNamespace">Receives the runner namespace.</param>
        /// <returns>start-up code</returns>
        protected abstract string BuildStartUpCode(string startUpTemplate, string rootNamespace, out string runnerNamespace);

        protected static IList<string> GetRootedReferencedAssemblies(CompilerParameters parameters)
        {
            List<string> result = new List<string>();

            for (int i = 0; i < parameters.ReferencedAssemblies.Count; i++)
            {
                string path = parameters.ReferencedAssemblies[i];

                if (Path.IsPathRooted(path))
                    result.Add(path);
            }

            return result;
        }

        /// <summary>
        /// Raises the <see cref="ProcessStarting"/> event and starts the replay process
        /// unless a handler cancels it.
        /// </summary>
        /// <param name="psi">The <see cref="ProcessStartInfo"/> for the process to start.</param>
        protected virtual void OnProcessStarting(ProcessStartInfo psi)
        {
            try
            {
                if (ProcessStarting != null)
                {
                    ProcessStartingEventArgs e = new ProcessStartingEventArgs(psi);
                    ProcessStarting(this, e);

                    if (e.Cancel)
                    {
                        // nothing to startup
                        return;
                    }
                }

                var process = Process.Start(psi);
                process.EnableRaisingEvents = true;
                process.Exited += replayProcess_Exited;
                replayProcess = process;
            }
            catch (Exception exc)
            {
                OnReplayFailedToStart(Libs.ExceptionHelper.GetExceptionFullMessage(exc));
                return;
            }

            OnProcessStarted(replayProcess);
        }

        /// <summary>
        /// Raises the <see cref="ProcessStarted"/> event. This method must be called by
        /// derived replay runners.
        /// </summary>
        /// <param name="process">The replay process.</param>
        protected virtual void OnProcessStarted(Process process)
        {
            replayProcess = process;

            if (ProcessStarted != null)
            {
                var args = new ProcessStartedEventArgs(process);
                ProcessStarted(this, args);
                errorsAlreadyHandled = args.ErrorsAlreadyHandled;
            }

            if (!errorsAlreadyHandled)
            {
                if (replayProcess == null)
                {
                    OnReplayFailedToStart();
                    return;
                }

                if (replayProcess.HasExited)
                {
                    int exitCode;
                    try
                    {
                        exitCode = replayProcess.ExitCode;
                    }
                    catch (Exception e)
                    {
                        // we can't get the exit code, so just assume the replay process finished ok
                        // this behaviour is guarded with a warning
                        logger.Warn(() => "Getting process exit code failed. " + e);
                        exitCode = 0;
                    }

                    OnReplayProcessExited(exitCode);
                    return;
                }
            }

            OnReplayStarted();
        }

        /// <summary>
        /// Raises the <see cref="ProcessStopping"/> event. This method must be called by
        /// derived replay runners.
        /// </summary>
        protected virtual void OnReplayProcessStopping(out bool alreadyHandled)
        {
            var args = new ProcessStoppingEventArgs();

            if (ProcessStopping != null)
            {
                ProcessStopping(this, args);
            }

            alreadyHandled = args.Handled;
        }

        /// <summary>
        /// Raises the <see cref="ReplayStopped"/> event. This method must be called by
        /// derived replay runners.
        /// </summary>
        /// <param name="message">The message with the reason for the replay to stop.</param>
        /// <param name="success">Specifies if the replay was successful.</param>
        /// <param name="returnCode">The process return code of the replay process (0 == success).</param>
        /// <param name="compileErrors">Compiler errors if any.</param>
        protected virtual void OnReplayStopped(string message, bool success, int returnCode,
            CompilerErrorCollection compileErrors)
        {
            running = false;
            errorMessage = message;

            // forget process so we don't terminate it
            replayProcess = null;

            // only raise events when somebody is listening
            if (ReplayStopped != null)
                ReplayStopped(this, new ReplayStoppedEventArgs(success, returnCode, compileErrors,
                    message));
        }

        protected void SetDefaultCompileParameters(CompilerParameters parameters,
            string mainTargetFullName, bool createConsoleExe, bool createPdb)
        {
            SetDefaultCompileParameters(parameters, mainTargetFullName, createConsoleExe, createPdb, out var _);
        }

        /// <summary>
        /// Sets the default compile options
        /// </summary>
        protected void SetDefaultCompileParameters(CompilerParameters parameters,
            string mainTargetFullName, bool createConsoleExe, bool createPdb, out string actualPlatform)
        {
            if (Platform == "x86" || Platform == "x64" )
            {
                actualPlatform = Platform;
            }
            else
            {
                actualPlatform = HostMachineInformation.Is64BitOS() ? "x64" : "x86";
            }

            parameters.GenerateExecutable = true;
            parameters.OutputAssembly = targetFileName_;

            parameters.CompilerOptions += $" /target:{(createConsoleExe ? "exe" : "winexe")} " +
            $"{(Language == CodeGenLanguage.CSharp ? "/unsafe" : "")}" +
            $"{(!String.IsNullOrEmpty(mainTargetFullName) ? " /main:" + mainTargetFullName : String.Empty)} /platform:{(actualPlatform == "x86" ? "anycpu32bitpreferred" : "anycpu")}";

            parameters.IncludeDebugInformation = createPdb;

            // reference the default assemblies that a replay needs by default
            parameters.ReferencedAssemblies.Add("System.dll");
            parameters.ReferencedAssemblies.Add("System.Data.dll");
            parameters.ReferencedAssemblies.Add("System.Drawing.dll");
            parameters.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            parameters.ReferencedAssemblies.Add("System.Xml.dll");

            foreach (string assembly in TestModuleActivator.RanorexAndPluginReferences.Values)
            {
                parameters.ReferencedAssemblies.Add(assembly);
            }
        }

		/// <summary>
		/// Signals that the replay process failed to start, stops the replay.
		/// </summary>
        protected void OnReplayFailedToStart()
        {
			OnReplayFailedToStart(string.Empty);
        }

        /// <summary>
        /// Signals that the replay process failed to start, stops the replay.
        /// </summary>
        /// <param name="reason">The reason why the process failed to start.</param>
        protected void OnReplayFailedToStart(string reason)
        {
            OnReplayStopped("Unable to start replay process. " + (reason ?? string.Empty), false, -1, null);
        }

        /// <summary>
        /// Signals that the replay process exited with the given exit code.
        /// </summary>
        /// <param name="exitCode">The exit code of the process.</param>
        protected void OnReplayProcessExited(int exitCode)
        {
            if (exitCode == 0)
            {
                OnReplayStopped(null, true, 0, null);
            }
            else
            {
                OnReplayStopped("Replay failed.", false, exitCode, null);
            }
        }

        protected void OnReplayStarted()
        {
            running = true;

            // only raise event when somebody is listening
            if (ReplayStarted != null)
                ReplayStarted(this, EventArgs.Empty);
        }

        protected virtual string GetCSStartupCodeTemplate()
        {
            return StringTools.SafeUtf8Encoding.GetString(CodeGeneration.CodeGen_Replay_CS);
        }

        protected virtual string GetVBStartupCodeTemplate()
        {
            return StringTools.SafeUtf8Encoding.GetString(CodeGeneration.CodeGen_Replay_VB);
        }

        protected string AddReferencedAssembliesToStartUpCode(string startUpCode,
            IList<string> referencedAssemblies)
        {
            // make the replay process usable with inline modules by adding information
            // about assemblies that it has to load
            var sb = new StringBuilder();

            foreach (string assembly in referencedAssemblies)
            {
                sb.AppendFormat("{0}|", assembly);
            }

            string refAssembliesString = sb.ToString();

            // remove the last (unnecessary) '|' suffix
            if (refAssembliesString.EndsWith("|"))
            {
                refAssembliesString = refAssembliesString.TrimEnd('|');
            }

            // escape it to use it as a string literal in code
            refAssembliesString = StringTools.MakeStringLiteral(refAssembliesString, Language);

            // make it available to the code
            startUpCode = startUpCode.Replace("@@REFERENCEDASSEMBLIES@@", refAssembliesString);

            return startUpCode;
        }

        protected virtual CodeDomProvider GetCodeProvider()
        {
            var options = new Dictionary<string, string>() { { "CompilerVersion", CompilerVersion } };

            if (Language == CodeGenLanguage.CSharp)
            {
                return new CSharpCodeProvider(options);
            }
            else if (Language == CodeGenLanguage.VBNet)
            {
                return new VBCodeProvider(options);
            }

            throw new NotSupportedException("No code provider supported for language '" +
                Language.ToString() + "'.");
        }

        /// <summary>
        /// Compiles an assembly using the framework's csc.exe / vbc.exe compilers.
        /// </summary>
        protected CompilerResults CompileAssembly(CompilerParameters parameters, string[] sources,
            bool sourcesAreFiles)
        {
            return CompileWithFrameworkCompiler(parameters, sources, sourcesAreFiles);
        }

        private static readonly Lazy<string> FrameworkCscPath =
            new Lazy<string>(() => FindFrameworkCompilerExe("csc.exe"));

        private static readonly Lazy<string> FrameworkVbcPath =
            new Lazy<string>(() => FindFrameworkCompilerExe("vbc.exe"));

        private static string FindFrameworkCompilerExe(string exeName)
        {
            // use the compiler folder matching the bitness of the operating system
            string bitness = Environment.Is64BitOperatingSystem ? "Framework64" : "Framework";
            string candidate = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Windows),
                "Microsoft.NET", bitness, "v4.0.30319", exeName);

            if (!File.Exists(candidate))
            {
                throw new RanorexException("Could not locate the .NET Framework compiler '" + exeName +
                    "' at '" + candidate + "'. .NET Framework 4.x must be installed to compile and run " +
                    "recordings.");
            }

            return candidate;
        }

        /// <summary>
        /// Maps a reference located in the .NET 10 tree to its counterpart in the
        /// net48 tree, if that file exists; otherwise the reference is returned unchanged.
        /// </summary>
        private static string RedirectReferenceToFrameworkTree(string reference)
        {
            if (string.IsNullOrEmpty(reference) || !Path.IsPathRooted(reference))
            {
                return reference;
            }

            int idx = reference.IndexOf("\\net10.0-windows\\", StringComparison.OrdinalIgnoreCase);
            if (idx >= 0)
            {
                string candidate = reference.Substring(0, idx) + "\\net48\\" +
                                   reference.Substring(idx + "\\net10.0-windows\\".Length);
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }

            string dir = Path.GetDirectoryName(reference);
            if (IsNet10ReferenceTree(dir))
            {
                string name = Path.GetFileName(reference);
                foreach (string up in new[] { ".", "..", @"..\.." })
                {
                    string candidate = Path.Combine(Path.GetFullPath(Path.Combine(dir, up, Net48FolderName)), name);
                    if (File.Exists(candidate))
                    {
                        return candidate;
                    }
                }
            }

            return reference;
        }

        private static bool IsNet10ReferenceTree(string dir)
        {
            return !string.IsNullOrEmpty(dir) && (File.Exists(Path.Combine(dir, "Ranorex.Core.deps.json")) ||
                                                  File.Exists(Path.Combine(dir, "ijwhost.dll")));
        }

        /// <summary>
        /// Maps a binary folder of the .NET 10 tree to the corresponding net48 folder,
        /// if one containing the resolver assembly exists; otherwise the folder is returned unchanged.
        /// </summary>
        protected static string RedirectBinDirToFrameworkTree(string binDir)
        {
            if (string.IsNullOrEmpty(binDir) || !IsNet10ReferenceTree(binDir))
            {
                return binDir;
            }

            foreach (string up in new[] { ".", "..", @"..\.." })
            {
                string candidate = Path.GetFullPath(Path.Combine(binDir, up, Net48FolderName));
                if (File.Exists(Path.Combine(candidate, "Ranorex.Core.Resolver.dll")))
                {
                    return candidate;
                }
            }

            return binDir;
        }

        /// <summary>
        /// Invokes the .NET Framework 4.x csc.exe / vbc.exe compiler with a response file
        /// written to the temp folder; diagnostics are parsed from the compiler output.
        /// </summary>
        private CompilerResults CompileWithFrameworkCompiler(CompilerParameters parameters, string[] sources,
            bool sourcesAreFiles)
        {
            string compilerExe = Language == CodeGenLanguage.VBNet ? FrameworkVbcPath.Value : FrameworkCscPath.Value;
            string sourceExtension = Language == CodeGenLanguage.VBNet ? ".vb" : ".cs";

            var tempFiles = new TempFileCollection(Path.GetTempPath(), parameters.IncludeDebugInformation);
            var sourceFiles = new List<string>();
            try
            {
                if (sourcesAreFiles)
                {
                    sourceFiles.AddRange(sources);
                }
                else
                {
                    // write the replay source code so we can hand it over to the compiler as files
                    foreach (string source in sources)
                    {
                        string sourceFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + sourceExtension);
                        StringTools.WriteUtf8String(sourceFile, source);
                        tempFiles.AddFile(sourceFile, false);
                        sourceFiles.Add(sourceFile);
                    }
                }

                // the response file is handed to the compiler via '@'
                string responseFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".rsp");
                tempFiles.AddFile(responseFile, false);

                var rsp = new StringBuilder();
                rsp.AppendLine("/nologo");
                rsp.AppendLine(parameters.CompilerOptions);
                rsp.AppendLine("/out:\"" + parameters.OutputAssembly + "\"");
                foreach (string reference in parameters.ReferencedAssemblies)
                {
                    rsp.AppendLine("/reference:\"" + RedirectReferenceToFrameworkTree(reference) + "\"");
                }
                foreach (string source in sourceFiles)
                {
                    rsp.AppendLine("\"" + source + "\"");
                }
                StringTools.WriteUtf8String(responseFile, rsp.ToString());

                ProcessStartInfo psi = new ProcessStartInfo(compilerExe, "\"@" + responseFile + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                    WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(parameters.OutputAssembly))
                };

                StringBuilder output = new StringBuilder();
                using (var process = new Process { StartInfo = psi })
                {
                    process.OutputDataReceived += (s, e) => { if (e.Data != null) output.AppendLine(e.Data); };
                    process.ErrorDataReceived += (s, e) => { if (e.Data != null) output.AppendLine(e.Data); };

                    process.Start();
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    process.WaitForExit();

                    CompilerResults results = new CompilerResults(tempFiles)
                    {
                        NativeCompilerReturnValue = process.ExitCode
                    };

                    ParseFrameworkCompilerOutput(output.ToString(), results.Errors);

                    if (process.ExitCode != 0 && !CompilerResultsHaveErrors(results))
                    {
                        results.Errors.Add(new CompilerError(string.Empty, 0, 0, string.Empty,
                            "Compiler '" + compilerExe + "' exited with code " + process.ExitCode + "." +
                            Environment.NewLine + output));
                    }

                    if (!CompilerResultsHaveErrors(results))
                    {
                        results.PathToAssembly = parameters.OutputAssembly;
                    }

                    return results;
                }
            }
            finally
            {
                if (!parameters.IncludeDebugInformation)
                {
                    tempFiles.Delete();
                }
            }
        }

        private static readonly Regex CompilerDiagnosticRegex = new Regex(
            @"^(?<file>.*)\((?<line>\d+),(?<col>\d+)\)\s*:\s*(?<type>warning|error)\s*(?<num>[A-Za-z]+\d+)\s*:\s*(?<msg>.*)$",
            RegexOptions.Compiled);

        private static void ParseFrameworkCompilerOutput(string compilerOutput, CompilerErrorCollection errors)
        {
            foreach (string rawLine in compilerOutput.Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                var match = CompilerDiagnosticRegex.Match(line);
                if (match.Success)
                {
                    errors.Add(new CompilerError(
                        match.Groups["file"].Value,
                        int.Parse(match.Groups["line"].Value),
                        int.Parse(match.Groups["col"].Value),
                        match.Groups["num"].Value,
                        match.Groups["msg"].Value)
                    {
                        IsWarning = string.Equals(match.Groups["type"].Value, "warning",
                            StringComparison.OrdinalIgnoreCase)
                    });
                }
            }
        }

        protected void CheckCompilerResults(CompilerResults results)
        {
            if (CompilerResultsHaveErrors(results))
            {
                compilerErrors_ = results.Errors;
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Replay code compilation failed: ");

                string currentFilename = null;
                foreach (CompilerError error in results.Errors)
                {
                    if (error.FileName != currentFilename)
                    {
                        sb.AppendFormat("File '{0}':\r\n", error.FileName);
                    }

                    currentFilename = error.FileName;
                    sb.AppendFormat("\t{0} {1}, line {2}, column {3}: {4}\r\n",
                        error.IsWarning ? "Warning" : "Error", error.ErrorNumber,
                        error.Line, error.Column, error.ErrorText);
                }

                errorMessage = sb.ToString();
                throw new RanorexException(errorMessage);
            }

            errorMessage = null;
        }

        protected void AddReferencedAssembliesToParameters(CompilerParameters parameters,
            IList<string> referencedAssemblies)
        {
            foreach (string referencedAssembly in referencedAssemblies)
            {
                if (!parameters.ReferencedAssemblies.Contains(referencedAssembly) &&
                    IsUsefulReferencedAssembly(referencedAssembly))
                {
                    parameters.ReferencedAssemblies.Add(referencedAssembly);
                }
            }
        }

        private static bool CompilerResultsHaveErrors(CompilerResults results)
        {
            bool hasErrors = false;

            foreach (CompilerError error in results.Errors)
            {
                if (!error.IsWarning)
                {
                    hasErrors = true;
                    break;
                }
            }

            return hasErrors;
        }

        #endregion

        #region Private methods

        private static bool IsUsefulReferencedAssembly(string assemblyPath)
        {
            return !TestModuleActivator.IsSystemOrRanorexAssembly(assemblyPath) &&
                   Path.IsPathRooted(assemblyPath);
        }

        /// <summary>
        /// Builds the start-up code for the replay, ignoring the runner namespace.
        /// </summary>
        private string BuildStartUpCode(string startUpTemplate, string rootNamespace)
        {
            return BuildStartUpCode(startUpTemplate, rootNamespace, out string _);
        }

        /// <summary>
        /// Stops the replay process (softly if possible)
        /// </summary>
        private void StopReplayProcess()
        {
            bool handled;
            OnReplayProcessStopping(out handled);

            if (!handled && replayProcess != null)
            {
                try
                {
                    // Stop executed from the HudService should take place in a background thread:
                    // Otherwise a deadlock occurs:
                    // Runner -> send HUD stop -> HUD -> send Stop now to replay
                    System.Threading.ThreadPool.QueueUserWorkItem(_ =>
                    {
                        try
                        {
                            if (replayService == null)
                            {
                                replayService = IpcRemotingService.GetClientInterface<IReplayService>(
                                    "ReplayIpcService" + replayProcess.Id, "ReplayIpcService");
                            }

                            replayService.Stop();
                        }
                        catch (Exception e)
                        {
                            logger.Warn(() => "Error in StopReplayProcess. " + e);
                            // if the replay process could not be stopped normally we need to hard-kill it
                            KillReplayProcess();
                        }
                    });

                    // wait, so the process can terminate
                    WaitForExit();

                    if (!replayProcess.HasExited)
                    {
                        // if the replay process did not terminate normally we need to hard-kill it
                        KillReplayProcess();
                    }
                }
                catch
                {
                    // kill the replay process
                    KillReplayProcess();
                }

                replayService = null;
            }
        }

        /// <summary>
        /// Waits for the replay process to exit
        /// </summary>
        void WaitForExit()
        {
            DateTime t0 = DateTime.Now;

            // at most 5 seconds - wait
            while (replayProcess != null && !replayProcess.HasExited && DateTime.Now - t0 < TimeSpan.FromSeconds(5))
            {
                System.Windows.Forms.Application.DoEvents();
                Libs.Threading.ThreadOps.TracedSleep(50);
            }
        }

        /// <summary>
        /// Kill replay process
        /// </summary>
        private void KillReplayProcess()
        {
            if (replayProcess != null)
            {
                try
                {
                    // Terminate the replay process
                    replayProcess.Kill();
                    WaitForExit();
                }
                catch(Exception e)
                {
                    logger.Warn(() => "Failed to kill the replay process. " + e);
                }
            }
        }

        #endregion

        #region Private event handler

        private void replayProcess_Exited(object sender, EventArgs e)
        {
            OnReplayProcessExited(replayProcess.ExitCode);
        }

        #endregion

        #region Protected members

        protected System.CodeDom.Compiler.CompilerErrorCollection CompilerErrors
        {
            get { return this.compilerErrors_; }
            set { this.compilerErrors_ = value; }
        }

        protected string targetFileName_;

        protected System.CodeDom.Compiler.CompilerErrorCollection compilerErrors_;

        /// <summary>
        /// Adds plugin assemblies referenced in the code or by the recording to the parameter object.
        /// </summary>
        /// <param name="parameters">The parameter to be manipulated.</param>
        protected abstract void AddReferencesToParameter(CompilerParameters parameters);

        /// <summary>
        /// Compiles the replay process
        /// </summary>
        /// <param name="indices">The indices of the modules to execute.</param>
        /// <param name="additionalSourceFilenames">Source files to include in the compilation.</param>
        /// <param name="exportFilename">The name of the file where the replay code should be exported.</param>
        /// <param name="createConsoleExe">Indicates whether replay executable should be created as console application.</param>
        /// <param name="actualPlatform">Receives the actual platform the replay was compiled for.</param>
        protected abstract void CompileReplayCode(IList<int> indices,
            IList<string> additionalSourceFilenames, string exportFilename, bool createConsoleExe,
            out string actualPlatform);

        /// <summary>
        /// Target log file
        /// </summary>
        protected string targetLogName =
            string.Concat("RanorexReport.", FileExtensions.ReportExtension);

        #endregion

        #region Private members

        private bool running;
        private string errorMessage;
        private Process replayProcess;
        private IReplayService replayService;
        private const string Net48FolderName = "net48";

        #endregion
    }
}
#pragma warning restore format

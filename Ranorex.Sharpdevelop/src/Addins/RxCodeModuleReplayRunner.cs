#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Controls;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using static Ranorex.Core.RxTelemetry;
using Ranorex.Core.Testing;
using Ranorex.Sharpdevelop;
using RxTelemEventsRunTest = Ranorex.Core.RxTelemetry.Events.RunTest;
using Ranorex.Libs;
using Ranorex.Libs.Domain;

#endregion

namespace Ranorex.Addins
{
    /// <summary>
    /// Handles one run of a code module. This implementation uses the Sharpdevelop debugger to run the code module.
    /// </summary>
    internal class RxCodeModuleReplayRunner : ReplayRunnerBase, IDisposable
    {
        private string targetExeName;
        private string className;
        private IProject project;
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="RxCodeModuleReplayRunner"/> class.
        /// </summary>
        public RxCodeModuleReplayRunner(string className)
        {
            try
            {
                ReplayRunnerAttachDebuggerService.CurrentReplayRunner = this;
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
            
            this.className = className;
        }

        /// <summary>
        /// Run the replay code
        /// </summary>
        public override void Run(IList<int> indices, IList<string> additionalSourceFilenames, bool ignoreLoop)
        {
            void RunTelemetryOnRunButton()
            {
                Ranorex.Core.RxTelemetry.Client.Track(RxTelemEventsRunTest.Event(
                    RxTelemEventsRunTest.Type.ModuleRun,
                    DebuggerService.RunWithDebugger,
                    RxTelemEventsRunTest.Trigger.RunButtonClicked));
            }

            // ask the user whether module variables should play a role in this test run
            if (RxTestingUtil.ContainsModuleVariables(className) &&
                !ExecuteRecordingDialog.InferUserResult(WorkbenchSingleton.MainWin32Window))
            {
                OnReplayStopped(null, true, 0, null);
                return;
            }

            RunTelemetryOnRunButton();
            base.Run(indices, additionalSourceFilenames, ignoreLoop);
        }

        /// <summary>
        /// Abort a currently running replay code.
        /// </summary>
        public override void Abort()
        {
            DebuggerService.CurrentDebugger.Stop();
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            ReplayRunnerAttachDebuggerService.CurrentReplayRunner = null;
        }

        /// <inheritdoc />
        protected override string BuildStartUpCode(string startUpTemplate, string rootNamespace, out string runnerNamespace)
        {
            runnerNamespace = "Temp" + Environment.TickCount.ToString("X");

            // set namespace in replay code template
            startUpTemplate = startUpTemplate.Replace("@@NAMESPACE@@", runnerNamespace);

            // set class name in replay code template
            startUpTemplate = startUpTemplate.Replace("@@CLASSNAME@@", className);

            startUpTemplate =
                startUpTemplate.Replace("@@LOGNAME@@", StringTools.MakeStringLiteral(LogFileName, Language));

            // always generate replay report
            startUpTemplate =
                startUpTemplate.Replace("@@GENERATEREPLAYREPORT@@", StringTools.MakeBoolLiteral(true, Language));

            return startUpTemplate;
        }

        /// <inheritdoc />
        protected override string GetCSStartupCodeTemplate()
        {
            return Util.GetCodeModuleCSharpReplayTemplate();
        }

        /// <inheritdoc />
        protected override string GetVBStartupCodeTemplate()
        {
            return Util.GetCodeModuleVBReplayTemplate();
        }

        /// <inheritdoc />
        protected override void CompileReplayCode(IList<int> indices, IList<string> additionalSourceFilenames, string exportFilename, bool createConsoleExe, out string actualPlatform)
        {
            try
            {
                ProjectUtil.BuildBeforeExecute();
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                throw new RanorexException(ex.Message);
            }

            // get current project
            var replayHelperSourceFileName = additionalSourceFilenames[0];

            project = ProjectService.OpenSolution.FindProjectContainingFile(replayHelperSourceFileName);

            // determine target filename for replay executable
            var baseFilename = Path.GetFileName(replayHelperSourceFileName);
            targetExeName = Path.GetFileName(baseFilename + ".Runner.exe");
            var projectPath = Path.GetDirectoryName(project.OutputAssemblyFullPath);
            // the .Runner.exe is compiled into the debug or release directory of the test suite
            targetExeName = Path.Combine(projectPath, targetExeName);
            var logFile = Path.Combine(projectPath, ReportSettings.Defaults.ReportDirectoryNameNew,
                $"{baseFilename}_{StringTools2.GetFileTimeStampSuffix(System.DateTime.Now)}.{FileExtensions.ReportExtension}");
            var inferredBitness = ProjectUtil.GetTargetPlatform((CompilableProject)project);
            Platform = inferredBitness;

            // set language
            Language = CodeGenUtil.MapLanguageToCodeGenLanguage(project.Language);

            // build into actual project output directory. This is important, so a test in this VS project can reference module functions.
            // Otherwise, we would have to load the assembly at runtime, which would be quick and dirty.
            CompileReplayRunner(targetExeName, project.OutputAssemblyFullPath,
                logFile, Language == CodeGenLanguage.VBNet && Configuration.Current.VbCodeGen.GenRootNamespace ? project.RootNamespace : null, out actualPlatform);
            // ensure all app.config custom sections are copied; so that some .Runner.exe executing environment can read the settings
            ReplayRunnerAttachDebuggerService.CopyStartUpAppConfig(targetExeName);
        }

        /// <inheritdoc />
        protected override void AddReferencesToParameter(System.CodeDom.Compiler.CompilerParameters parameters)
        {
            try
            {
                var assemblyReferencesList = ProjectUtil.GetProjectAssemblyReferenceList(project, true);
                AddReferencedAssembliesToParameters(parameters, assemblyReferencesList);
            }
            catch (Exception ex)
            {
                throw new RanorexException("Could not add assembly references to parameters. ", ex);
            }
        }
    }
}

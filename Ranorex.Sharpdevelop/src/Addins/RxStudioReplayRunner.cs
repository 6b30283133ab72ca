/*
 * Runs a recording from inside the IDE and supplies helpers for source-control merging.
 * RxStudioReplayRunner registers itself with the debugger attach service, asks the user about
 * module variables before running, and disables unselected items. For a partial or loop-ignoring
 * run it regenerates the recording's code, suppresses other code generation during the build, and
 * then compiles a runner executable into the project's output folder. While the runner process is
 * alive the debugger is marked as running a detached process, and when replay stops a regular code
 * generation is queued to resync the edited recording code. RepoBlobStoreMergeTool describes an
 * external merge tool for repository image blobs, and TfsToolRegistration names the placeholders
 * its arguments use.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core.Recorder;
using Ranorex.Sharpdevelop;
using ICSharpCode.SharpDevelop.Commands;
using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.SourceControl;
using ICSharpCode.SharpDevelop.Gui;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using Ranorex.Controls;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Libs.SourceControl;

namespace Ranorex.Addins
{
    public class RxStudioReplayRunner : ReplayRunner, IDisposable
    {

        #region Constructor

        public RxStudioReplayRunner(RecordTable recordTable, IProject project)
            : base(recordTable.Clone() as RecordTable)
        {
            try
            {
                // Registration failure is only logged, so the runner is still constructed and
                // usable.
                ReplayRunnerAttachDebuggerService.CurrentReplayRunner = this;
            }
            catch (Exception e)
            {
                LoggingService.Error(e);
            }

            this.project = project;
        }

        #endregion Constructor

        #region Public Methods

        public override void Run(IList<int> indices, IList<string> additionalSourceFilenames, bool ignoreLoop)
        {
            var relatedCodeFiles = ProjectService.GetRelatedCodeFiles(RecordTable.FileName);
            relatedCodeFiles.AddRange(additionalSourceFilenames);
            // When the related code files use module variables and the dialog is declined, replay
            // is reported as stopped with success true and code 0, and base.Run is never reached.
            if (RxTestingUtil.ContainsModuleVariables(relatedCodeFiles.ToArray()) && !ExecuteRecordingDialog.InferUserResult(WorkbenchSingleton.MainWin32Window))
            {
                OnReplayStopped(null, true, 0, null);
                return;
            }
            base.Run(indices, additionalSourceFilenames, ignoreLoop);
        }

        public override void Abort()
        {
            // Stopping the active debugger ends the replay, since the runner process runs under
            // it.
            DebuggerService.CurrentDebugger.Stop();
        }

        public void Dispose()
        {
            // Clearing the static registration lets the attach service drop this runner.
            if (!this.disposed)
            {
                ReplayRunnerAttachDebuggerService.CurrentReplayRunner = null;
            }
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void CompileReplayCode(IList<int> indices, IList<string> additionalSourceFilenames, string exportFilename, bool createConsoleExe, out string actualPlatform)
        {
            // A run of every item leaves all Enabled flags untouched; otherwise the dictionary
            // acts as a set of selected positions. Example: with five items and indices {0, 2},
            // items 1, 3 and 4 are disabled.
            if (indices.Count != RecordTable.RecordedItems.Count)
            {
                var set = new Dictionary<int, int>();
                foreach (var idx in indices)
                    set[idx] = idx;
                for (var i = 0; i < RecordTable.RecordedItems.Count; i++)
                {
                    var item = RecordTable.RecordedItems[i];
                    if (!set.ContainsKey(i))
                        item.Enabled = false;
                }
            }

            // The private overload derives its own exe and report paths, so the exportFilename and
            // createConsoleExe arguments go unused here.
            CompileReplayCode(indices, out actualPlatform);
        }

        protected override void OnReplayStopped(string message, bool success, int returnCode, CompilerErrorCollection compileErrors)
        {
            try
            {
                // Errors from the base handler are logged rather than rethrown, and the finally
                // block always clears the detached-running flag.
                base.OnReplayStopped(message, success, returnCode, compileErrors);
            }
            catch (Exception exc)
            {
                LoggingService.Error(exc);
            }
            finally
            {
                TrySetDebuggerIsRunningDetached(false);
            }

            try
            {
                // The regeneration is scheduled asynchronously on the workbench and passes the
                // project item for this recording's file to the shared generator.
                if (wasCodeGenForced)
                {
                    // We had to code gen the primary files so it is considered dirty.
                    // Perform a code gen to sync the code with the recording
                    WorkbenchSingleton.SafeThreadAsyncCall(1000, () =>
                        recRepoGen.Enqueue(project.FindFile(RecordTable.FileName), false, true));
                }
            }
            catch (Exception exc)
            {
                LoggingService.Error(exc);
            }
        }

        protected override void OnProcessStarted(Process process)
        {
            //This method is called after the runner process started.
            base.OnProcessStarted(process);

            // Runs after the base handler, so the debugger is flagged only once the runner process
            // exists.
            TrySetDebuggerIsRunningDetached(true);
        }

        protected override void OnReplayProcessStopping(out bool alreadyHandled)
        {
            //This method is called before the replay process is closed.
            base.OnReplayProcessStopping(out alreadyHandled);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// The dynamic call is resolved at runtime; a debugger without
        /// SetIsCoreLaunchedProcessRunning throws, and that error is caught and logged as fatal. A
        /// debugger that is already debugging is left unchanged.
        /// </summary>
        static void TrySetDebuggerIsRunningDetached(bool isRunning)
        {
            try
            {
                var debugger = DebuggerService.CurrentDebugger;
                if (!debugger.IsDebugging)
                {
                    ((dynamic)debugger).SetIsCoreLaunchedProcessRunning(isRunning);
                }
            }
            catch(Exception ex)
            {
                logger.Log(NLog.LogLevel.Fatal, ex, "Failed to set debugger state");
            }
        }

        private void CompileReplayCode(IList<int> indices, out string actualPlatform)
        {

            // Unsaved editor changes would otherwise be missing from the build.
            SaveAllFiles.SaveAll();   // save all unsaved files so that generated code can compile without errors

            recRepoGen.WaitForNotBusy();  // wait until running operations are completed

            // Regeneration is needed when loops are ignored or only some items are selected; the
            // selected indices are written into the recording's code file.
            if (IgnoreLoop || (indices != null && RecordTable.RecordedItems.Count != indices.Count))
            {
                using (var codeGenInfo = new RecorderCodeGenInfo(project.FindFile(RecordTable.FileName), indices, false))
                {
                    codeGenInfo.Initalize(RecordTable, RecordTable.Repository, false);
                    codeGenInfo.RecordingCodeFileInfo.InitializeCode();
                    CodeGenUtil.WriteCodeToFile(codeGenInfo, codeGenInfo.RecordingCodeFileInfo, false);

                    wasCodeGenForced = true;    // set flag to perform code gen after recording execution is completed
                    // The handler is attached only after the forced code is written, so that write
                    // itself is unaffected.
                    recRepoGen.BeforeCodeGen += recRepoGen_BeforeCodeGen;
                }
            }

            try
            {
                // A second wait lets generation triggered by the save and the forced write finish
                // before building.
                recRepoGen.WaitForNotBusy();    // wait until running operations are completed
                try
                {
                    ProjectUtil.BuildBeforeExecute();
                }
                catch (Exception exc)
                {
                    // The build error text is kept in ErrorMessage and rethrown as a
                    // RanorexException.
                    ErrorMessage = exc.Message;
                    throw new RanorexException(exc.Message);
                }
            }
            finally
            {
                // Detaching in finally keeps the shared generator from canceling later code
                // generation even when the build fails.
                recRepoGen.BeforeCodeGen -= recRepoGen_BeforeCodeGen;
            }

            RecordTable.ReferencedAssemblies = ProjectUtil.GetProjectAssemblyReferenceList(project, true);

            var outputDir = Path.GetDirectoryName(project.OutputAssemblyFullPath);

            // For a recording named Login.rxrec the runner becomes Login.Runner.exe beside the
            // project's output assembly.
            var exe = Path.GetFileNameWithoutExtension(RecordTable.FileName) + ".Runner.exe";
            exe = Path.Combine(outputDir, exe);

            // The report goes into the default report directory under the exe folder, named from
            // the recording name, a timestamp suffix and the report extension.
            var exportFilename = Path.Combine(Path.GetDirectoryName(exe),
                ReportSettings.Defaults.ReportDirectoryNameNew,
                $"{Path.GetFileNameWithoutExtension(RecordTable.FileName)}_{StringTools2.GetFileTimeStampSuffix(System.DateTime.Now)}." + FileExtensions.ReportExtension);

            var platform = ProjectUtil.GetTargetPlatform((CompilableProject)project);

            Platform = platform;

            Language = CodeGenUtil.MapLanguageToCodeGenLanguage(project.Language);

            // A root namespace is passed only for VB.NET projects with root-namespace generation
            // enabled; otherwise null.
            CompileReplayRunner(exe, project.OutputAssemblyFullPath, exportFilename,
                Language == CodeGenLanguage.VBNet &&
                Core.Configuration.Current.VbCodeGen.GenRootNamespace
                    ? project.RootNamespace
                    : null, out actualPlatform);

            ReplayRunnerAttachDebuggerService.CopyStartUpAppConfig(exe);
        }


        private void recRepoGen_BeforeCodeGen(object sender, CodeGenArgs e)
        {
            // Generation is canceled for this recording's own file, which would undo the forced
            // code, and for every file not open in the editor, so only other open files
            // regenerate.
            if (e.CodeGenInfo.PrimaryFileName == RecordTable.FileName || !FileService.IsOpened(e.CodeGenInfo.PrimaryFileName))
                e.Cancel = true;
        }

        #endregion Private Methods

        #region Private Fields

        private readonly IProject project;
        /// <summary>
        /// The generator is a shared singleton, so handler subscription must be balanced.
        /// </summary>
        static readonly RecRepoCodeGenerator recRepoGen = RecRepoCodeGenerator.Instance;
        private readonly bool disposed;
        /// <summary>
        /// Set by a forced partial generation and read when replay stops to queue a resync.
        /// </summary>
        private bool wasCodeGenForced;
        static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion Private Fields
    }

    internal class RepoBlobStoreMergeTool : ICustomMergeTool
    {
        #region Implement ICustomMergeTool

        public string ToolLocation
        {
            get { return SourceControlUtil.GetRanorexRepoBlobMergeToolPath(); }
        }

        public string Extension
        {
            get { return ".rximg"; }
        }

        public string[] Parameter
        {
            // Arguments are passed in base, original, modified, merged order, matching the
            // TfsToolRegistration placeholders %3, %1, %2 and %4.
            get { return new string[] { "%3", "%1", "%2", "%4" }; }
        }

        #endregion Implement ICustomMergeTool
    }

    internal class TfsToolRegistration
    {
        /// <summary>
        /// Placeholder tokens that a merge tool's argument list is written with.
        /// </summary>
        internal class Parameter
        {
            internal const string OriginalFile = "%1";
            internal const string ModifiedFile = "%2";
            internal const string BaseFile = "%3";
            internal const string MergedFile = "%4";
        }
    }
}

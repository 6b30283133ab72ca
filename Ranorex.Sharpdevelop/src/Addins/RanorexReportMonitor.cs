using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Common.Types;
using Ranorex.Core.Reporting;
using Ranorex.Core.Utils.Shell;
using Ranorex.Libs;
using Ranorex.Sharpdevelop;
using Ranorex.Sharpdevelop.Properties;

namespace Ranorex.Addins
{
    /// <summary>
    /// Monitors the report queue file and directly loads it into Ranorex Studio.
    /// </summary>
    public sealed class RanorexReportMonitor : ICommand
    {
        private object owner;

        /// <summary>
        /// Raised when the owner of the command changes.
        /// </summary>
        public event EventHandler OwnerChanged;

        /// <summary>
        /// The owner of the command.
        /// </summary>
        public object Owner
        {
            get { return owner; }
            set
            {
                if (owner != value)
                {
                    owner = value;
                    if (OwnerChanged != null)
                    {
                        OwnerChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Process FileSystemWatcher events
        /// </summary>
        public void Run()
        {
            FileService.SolutionInitCompleted += FileService_SolutionInitCompleted;
            ProjectService.SolutionClosing += ProjectService_SolutionClosing;
        }

        /// <summary>
        /// Keeps track of pending file operations to be coalesced into one operation
        /// per reportinfo file.
        /// </summary>
        private readonly ConcurrentDictionary<string, ReportFileInformation> pendingFileOperations
            = new ConcurrentDictionary<string, ReportFileInformation>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, int> fileOperationRescheduleCounter
            = new ConcurrentDictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        private const int MaxRescheduleCount = 15;

        /// <summary>
        /// Indicates whether a report should be opened. A report can be swallowed if
        /// the solution is not opened, it is a temporary report, or the initiator of
        /// the report is not the current solution or any of the solutions projects.
        /// </summary>
        /// <param name="reportInfo"></param>
        /// <returns></returns>
        private static bool ShouldOpen(ReportFileInformation reportInfo)
        {
            try
            {
                // don't open if no solution is loaded and no projects are present
                if (ProjectService.OpenSolution == null || !ProjectService.OpenSolution.HasProjects ||
                    reportInfo.ReportType == TestReport.ReportType.Temporary.ToString())
                    return false;

                foreach (IProject project in ProjectService.OpenSolution.Projects)
                {
                    var outputPath = FileUtility.NormalizePath(GetOutputAssemblyDir(project));
                    var reportProcessPath = FileUtility.NormalizePath(Path.GetDirectoryName(reportInfo.CurrentProcess));
                    var reportFilePath = FileUtility.NormalizePath(Path.GetDirectoryName(reportInfo.ReportFilePath));
                    if (outputPath == reportProcessPath || FileUtility.IsBaseDirectory(outputPath, reportFilePath))
                        return true;
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error("An unexpected error has occurred while setting up the report monitor. " + ex.Message);
            }
            return false;
        }

        private static string GetProjectReportFolderPath(ReportEnvironment env)
        {
            IProject reportProject = GetProject(env.ReportViewFilePath, out bool isInOutputAssemblyPath);
            if (reportProject == null)
            {
                Solution solution = ProjectService.OpenSolution;
                if (solution != null)
                {
                    reportProject = solution.StartupProject;
                }
            }
            if (reportProject == null)
            {
                reportProject = ProjectService.CurrentProject;
            }

            string projectReportDir = null;
            if (reportProject != null)
            {
                projectReportDir = SharpDevelopHelper.AddOrGetReportsDir(reportProject);
            }

            return projectReportDir;
        }

        private static IProject GetProject(string path, out bool isInOutputAssemblyPath)
        {
            path = Path.GetDirectoryName(path);

            isInOutputAssemblyPath = false;
            if (ProjectService.OpenSolution != null && ProjectService.OpenSolution.HasProjects)
            {
                foreach (IProject project in ProjectService.OpenSolution.Projects)
                {
                    isInOutputAssemblyPath = FileUtility.IsBaseDirectory(GetOutputAssemblyDir(project), path);
                    if (FileUtility.IsBaseDirectory(project.Directory, path) || isInOutputAssemblyPath)
                    {
                        return project;
                    }
                }
            }
            return null;
        }

        private static string GetOutputAssemblyDir(IProject project)
        {
            if (project?.OutputAssemblyFullPath == null)
            {
                return string.Empty;
            }
            return Path.GetDirectoryName(Path.GetFullPath(project.OutputAssemblyFullPath));
        }

        private static string CreateDestinationReportFilename(string projectReportFolder, ReportEnvironment env)
        {
            return Path.Combine(projectReportFolder, env.ReportViewFileName + ".lnk");
        }

        /// <summary>
        /// Attempts to create a link from the Ranorex log file to the current project's report folder
        /// </summary>
        /// <param name="projectReportFolder">Project report folder path</param>
        /// <param name="env">Ranorex log file environment data information</param>
        private static void TryCreateReportLink(string projectReportFolder, ReportEnvironment env)
        {
            try
            {
                if (projectReportFolder == null)
                    return;

                if (IsFileInLoadOrSaveOperation(FileService.GetOpenedFile(env.ReportViewFilePath)))
                    return;

                AbsoluteFilePath reportLnkPath = AbsoluteFilePath.FromString(CreateDestinationReportFilename(projectReportFolder, env));

                //Make sure to close an open view and delete the link.
                CloseAndDeleteLogFileIfNeeded(env.ReportViewFilePath, reportLnkPath.Value);

                //Abort if there is a tvr file open in the destination or there is a write operation.
                if (IsFileInLoadOrSaveOperation(FileService.GetOpenedFile(reportLnkPath.Value)))
                    return;

                ShellUtil.CreateShortcut(reportLnkPath, AbsoluteFilePath.FromString(env.ReportViewFilePath), "", "", null);
            }
            catch (Exception e)
            {
                LoggingService.Error("TryCopyReportToReportFolder failed: " + e);
            }
        }

        /// <summary>
        /// Opens the specified report file.
        /// </summary>
        /// <param name="env"></param>
        /// <returns>True if the file exists, false otherwise</returns>
        private static bool OpenReportFile(ReportEnvironment env)
        {
            if (!File.Exists(env.ReportViewFilePath))
                return false;

            if (IsFileInLoadOrSaveOperation(FileService.GetOpenedFile(env.ReportViewFilePath)))
                return true;

            if (Sharpdevelop.AlvoViaOptions.RxReportOpenReport && FileService.IsOpen(env.ReportViewFilePath))
            {
                //Save time in reducing number of views needed to close by just closing the incoming path.
                FileService.CloseContents(new List<OpenedFile> { FileService.GetOpenedFile(env.ReportViewFilePath) }, true);
            }

            //refresh project browser node to make sure the tvr files in the report folders 
            //are recognized
            ProjectUtil.RefreshReportsFolders();

            if (Sharpdevelop.AlvoViaOptions.RxReportOpenReport)
            {
                if (FileService.OpenFile(env.ReportViewFilePath, out FileOperationResult result) != null)
                    return true;

                return result == FileOperationResult.OK;
            }
            return true;
        }

        /// <summary>
        /// Determines whether the specified file is in the middle of a save or load operation.
        /// </summary>
        /// <param name="oFile">openedFile to check</param>
        /// <returns></returns>
        private static bool IsFileInLoadOrSaveOperation(OpenedFile oFile)
        {
            return null != oFile && (oFile.InLoadOperation || oFile.InSaveOperation);
        }

        /// <summary>
        /// Closes the views associated with the specified opened file.
        /// </summary>
        /// <param name="openedFile"></param>
        private static void CloseViews(OpenedFile openedFile)
        {
            if (openedFile != null)
            {
                foreach (IViewContent view in new List<IViewContent>(openedFile.RegisteredViewContents))
                {
                    if (view.WorkbenchWindow != null)
                    {
                        view.WorkbenchWindow.CloseWindow(false);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the views associated with the specified logFile
        /// </summary>
        /// <param name="origRxLogPath">The current rx log path.</param>
        /// <param name="rxLogPath">The old rx log path.</param>
        private static void CloseAndDeleteLogFileIfNeeded(string origRxLogPath, string rxLogPath)
        {
            //Ensure that the report file is not in the current solution already

            if (File.Exists(rxLogPath))
            {
                CloseViews(FileService.GetOpenedFile(origRxLogPath));
                CloseViews(FileService.GetOpenedFile(rxLogPath));

                //close operation might still be under way so recheck after closing.
                //this would happen if a resave occured on the file
                if (FileService.GetOpenedFile(rxLogPath) == null)
                {
                    File.Delete(rxLogPath);
                }
            }
        }

        private FileSystemWatcher smartWatcher;

        private void FileService_SolutionInitCompleted(object sender, EventArgs e)
        {
            try
            {
                if (smartWatcher == null)
                {
                    var parentDir = Path.GetDirectoryName(TestReportFileQueue.SharedReportFile);
                    smartWatcher = new FileSystemWatcher(parentDir)
                    {
                        Filter = Path.GetFileName(TestReportFileQueue.SharedReportFile),
                    };

                    smartWatcher.Changed += watcher_Changed;
                    smartWatcher.EnableRaisingEvents = true;
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error("An unexpected error has occurred while setting up the report monitor. " + ex.Message);
            }
        }

        private void ProjectService_SolutionClosing(object sender, SolutionEventArgs e)
        {
            if (smartWatcher != null)
            {
                smartWatcher.EnableRaisingEvents = false;
                smartWatcher.Dispose();
                smartWatcher = null;
            }
        }

        private void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                if (LoggingService.IsTraceEnabled) {
                                LoggingService.Trace("watcher_Changed " + e.ChangeType + " file:" + e.FullPath);
                            }
                
                List<ReportFileInformation> entries = TestReportFileQueue.ReadEntries();
                ReportFileInformation lastEntry = entries.LastOrDefault();

                if (lastEntry == null)
                    return;

                WorkbenchSingleton.SafeThreadAsyncCall(() =>
                {
                    if (ShouldOpen(lastEntry))
                    {
                        OpenReportCoalesced(lastEntry);
                    }
                });
            }
            catch (Exception ex)
            {
                LoggingService.Error("Unexpected error in ReportMonitor::watcher_Changed", ex);
            }
        }

        /// <summary>
        /// Opens a report result and closes first open instance of it.
        /// </summary>
        /// <param name="reportInfo">The report info.</param>
        private void OpenReportCoalesced(ReportFileInformation reportInfo)
        {
            // add report path and info to structure. Indicates an open operation
            // for this report path.
            if (pendingFileOperations.TryAdd(reportInfo.ReportFilePath, reportInfo))
            {
                fileOperationRescheduleCounter.TryAdd(reportInfo.ReportFilePath, 0);
                WorkbenchSingleton.SafeThreadAsyncCall(500, OpenReportCoalescedInternal, reportInfo);
            }
        }

        /// <summary>
        /// Try to open the report file referenced in the given ReportInfoFile. If the debugger is running
        /// while invoking this method, the operation will be rescheduled.
        /// </summary>
        /// <param name="reportInfo">The report to open.</param>
        private void OpenReportCoalescedInternal(ReportFileInformation reportInfo)
        {
            Mutex mut = new Mutex(false, "OpenReportCoalescedInternalMutex");
            using (mut)
            {
                try
                {
                    mut.WaitOne();

                    if (false == File.Exists(reportInfo.ReportFilePath))
                        return;

                    if (DebuggerService.CurrentDebugger.IsDebugging)
                    {
                        ReSchedule(reportInfo);
                        return;
                    }

                    var env = ReportEnvironment.CreateFromDataFilename(reportInfo.ReportFilePath, null);

                    var projectReportFolderPath = GetProjectReportFolderPath(env);
                    //Checking if the log file is already in the respective reports folder.
                    if (Sharpdevelop.AlvoViaOptions.RxReportAutoLinkCreate && projectReportFolderPath != null && !FileSystem.DirectoryEquals(env.ReportFileDirectory, projectReportFolderPath))
                    {
                        TryCreateReportLink(projectReportFolderPath, env);
                    }

                    bool success = OpenReportFile(env);

                    if (success)
                    {
                        MarkAsHandled(reportInfo);
                    }
                    else
                    {
                        TryToReScheduleNTimes(reportInfo, MaxRescheduleCount);
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error("An error has occurred while loading the log file.\n\n" + ex);
                    MarkAsHandled(reportInfo);
                }
                finally
                {
                    mut.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Re-Schedules a "open report operation" after a short delay.
        /// </summary>
        /// <param name="reportInfo">The report info.</param>
        private void ReSchedule(ReportFileInformation reportInfo)
        {
            WorkbenchSingleton.SafeThreadAsyncCall(500, OpenReportCoalescedInternal, reportInfo);
        }

        /// <summary>
        /// Try to reschedule a given report open operation n times
        /// </summary>
        /// <param name="reportInfo">The report info.</param>
        /// <param name="maxRescheduleCount">The number of times the operation should be retried.</param>
        private void TryToReScheduleNTimes(ReportFileInformation reportInfo, int maxRescheduleCount)
        {
            int rescheduledTimes = fileOperationRescheduleCounter.AddOrUpdate(reportInfo.ReportFilePath,
                _ => maxRescheduleCount, (key, existingValue) => existingValue + 1);

            if (rescheduledTimes >= maxRescheduleCount)
            {
                //operation went wrong, reset
                RemoveReportInfoFromDataStructures(reportInfo);
            }
            else ReSchedule(reportInfo);
        }

        /// <summary>
        /// Removes ReportInfo from internal data structures.
        /// </summary>
        /// <param name="reportInfo">The report info.</param>
        private void RemoveReportInfoFromDataStructures(ReportFileInformation reportInfo)
        {
            pendingFileOperations.TryRemove(reportInfo.ReportFilePath, out ReportFileInformation _);
            fileOperationRescheduleCounter.TryRemove(reportInfo.ReportFilePath, out int _);
        }

        /// <summary>
        /// Cleans up internal data after a report file operation was finished.
        /// </summary>
        private void MarkAsHandled(ReportFileInformation reportInfo)
        {
            RemoveReportInfoFromDataStructures(reportInfo);
        }
    }
}

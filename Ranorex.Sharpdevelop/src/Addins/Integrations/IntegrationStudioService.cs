/*
 * Adapts the SharpDevelop project service to the integration studio interface. Reading starts at
 * the open solution and goes through its projects and their test suite files, reloaded from disk,
 * then recursively through each suite's container entries. The result is a tree of Rx objects
 * whose StudioData keeps the studio object each one came from. ApplyChangesAsync relies on that
 * link: updates and deletes act on StudioData, while creates attach new nodes under a parent found
 * through CreateOperationState, and the suites it marks as touched are written back to their
 * files. Project service events are re-raised as this service's own events, and the UI helpers
 * forward to the workbench's message service, thread marshalling and status bar.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Task = System.Threading.Tasks.Task;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Common.Threading;
using Ranorex.Common.Types;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Core.Integration;
using Ranorex.Core.Testing;
using Ranorex.Sharpdevelop;
using Ranorex.Sharpdevelop.Integrations.Projects.Util;
using TestSuite = Ranorex.Core.Testing.TestSuite;

namespace Ranorex.Addins.Integrations
{
    /// <summary>
    /// The studio side of the integrations: the open solution as a tree of projects, test suites,
    /// folders and test cases, and the changes a synchronization applies to it.
    /// </summary>
    internal sealed class IntegrationStudioService : IIntegrationStudioService
    {
        public IntegrationStudioService()
        {
            // Each lambda replaces the sender with this service. None of these subscriptions is
            // removed anywhere in this class.
            ProjectService.SolutionLoaded += (s, e) => SolutionLoaded(this, EventArgs.Empty);
            ProjectService.SolutionClosed += (s, e) => SolutionClosed(this, EventArgs.Empty);
            // Item events pass on only the file name. A move reports its target file, not the
            // source.
            ProjectService.ProjectItemAdded += (s, e) => ProjectItemAdded(this, new ProjectItemChangedEventArgs(e.ProjectItem.FileName));
            ProjectService.ProjectItemRemoved += (s, e) => ProjectItemRemoved(this, new ProjectItemChangedEventArgs(e.ProjectItem.FileName));
            ProjectService.ProjectItemMoved += (s, e) => ProjectItemMoved(this, new ProjectItemChangedEventArgs(e.TargetFile));
        }

        public ProjectType DefaultProjectType { get; set; } = ProjectType.CSharp;

        /// <summary>
        /// Every event starts with an empty handler, so the constructor's lambdas can raise it
        /// without a null check even when nothing has subscribed.
        /// </summary>
        public event EventHandler SolutionClosed = (s, e) => { };
        public event EventHandler<ProjectItemChangedEventArgs> ProjectItemAdded = (s, e) => { };
        public event EventHandler<ProjectItemChangedEventArgs> ProjectItemRemoved = (s, e) => { };
        public event EventHandler<ProjectItemChangedEventArgs> ProjectItemMoved = (s, e) => { };
        public event EventHandler SolutionLoaded = (s, e) => { };

        public Opt<AbsoluteDirPath> GetCurrentlyOpenRxSolutionDirPath()
        {
            var solution = ProjectService.OpenSolution;
            // Returns None when no solution is open. Otherwise it returns the directory of the
            // solution file.
            return solution == null ? Opt<AbsoluteDirPath>.None : Opt.From(AbsoluteDirPath.FromString(solution.Directory));
        }

        /// <summary>
        /// Builds a new snapshot on every call and reloads every existing test suite file from
        /// disk, so two calls never return the same objects.
        /// </summary>
        public Opt<RxSolution> GetCurrentlyOpenRxSolution()
        {
            var solution = ProjectService.OpenSolution;
            if (solution == null)
                return Opt<RxSolution>.None;

            var rxSolution = new RxSolution { Name = solution.Name, FilePath = AbsoluteFilePath.FromString(solution.FileName), StudioData = solution };
            // The startup project is read once and compared by reference, so at most one project
            // gets IsStartup, and none does when there is no startup project.
            var startup = solution.StartupProject;
            rxSolution.RxProjects = solution.Projects.Select(p => ToRxProject(p, p == startup)).ToList();
            return Opt.From(rxSolution);
        }

        private static RxProject ToRxProject(IProject project, bool isStartup)
        {
            var rxProject = new RxProject { Name = project.Name, StudioIdentifier = project.GetSuperId(), IsStartup = isStartup, StudioData = project };
            // Suite items whose file is missing on disk are skipped instead of making the load
            // fail.
            foreach (var fpi in project.GetTestSuites().Where(f => File.Exists(f.FileName)))
            {
                var suite = TestSuite.CreateFromFile(fpi.FileName);
                var rxSuite = suite.ToRxTestSuite();
                rxSuite.ParentIdentifier = rxProject.StudioIdentifier;
                rxSuite.StudioData = suite;
                // Top-level entries take the suite's id as their parent, not the project's.
                rxSuite.ChildItems = ToRxItems(suite, rxSuite.StudioIdentifier);
                rxProject.TestSuites.Add(rxSuite);
            }
            return rxProject;
        }

        /// <summary>
        /// Visits only children that are themselves containers. Smart folders, test cases, setup
        /// and teardown nodes become items. Any other container is skipped together with its whole
        /// subtree.
        /// </summary>
        private static List<RxTestSuiteItem> ToRxItems(TestSuiteEntryContainer container, SuperId parentId)
        {
            var items = new List<RxTestSuiteItem>();
            foreach (var entry in container.Children.OfType<TestSuiteEntryContainer>())
            {
                RxTestSuiteItem item;
                // The SmartFolderNode check must come first: a SmartFolderNode fits in a
                // TestCaseNode variable (see ApplyChangesAsync), so with the test case check
                // first, folders would turn into test cases.
                if (entry is SmartFolderNode folder)
                    item = folder.ToRxSmartFolder();
                else if (entry is TestCaseNode testCase)
                    item = testCase.ToRxTestCase();
                else if (entry is SetupNode)
                    item = new RxSetup { Name = entry.Name, StudioIdentifier = entry.GetSuperId() };
                else if (entry is TearDownNode)
                    item = new RxTeardown { Name = entry.Name, StudioIdentifier = entry.GetSuperId() };
                else
                    continue;
                item.ParentIdentifier = parentId;
                item.StudioData = entry;
                // Recurses with this item's own id as the parent of its children.
                item.ChildItems = ToRxItems(entry, item.StudioIdentifier);
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Creates, renames and removes the test suites' folders and test cases, saves the suites
        /// it touched and returns the ids the created items got.
        /// </summary>
        public System.Threading.Tasks.Task<IReadOnlyDictionary<SuperId, SuperId>> ApplyChangesAsync(StudioChangeCollection changes, IntervalProgress<string> progress)
        {
            var solution = GetCurrentlyOpenRxSolution();
            if (!solution.HasValue)
                throw new InvalidOperationException("No solution is open.");

            // The state is built from the snapshot and records each created item. The result of
            // its Commit is returned as the id map.
            var state = new CreateOperationState(solution.Value);
            // Because this is a set, a suite touched by several changes is saved only once.
            var changedSuites = new HashSet<TestSuite>();
            foreach (var change in changes.Changes)
            {
                var item = change.Item;
                switch (change.Operation)
                {
                    case Change.ChangeType.Create:
                        // Only smart folders and test cases can be created. For any other item
                        // type it throws, and the changes already applied in this batch stay in
                        // memory but are not saved.
                        TestCaseNode created = item is RxSmartFolder ? new SmartFolderNode() : item is RxTestCase ? new TestCaseNode() : null;
                        if (created == null)
                            throw new NotSupportedException("Cannot create " + item.GetType().Name + " in the studio.");
                        created.Name = item.Name;
                        state.GetStudioParent<TestSuiteEntryContainer>(item).AddChildInternal(created);
                        state.AddCreatedItem(item, created);
                        break;
                    case Change.ChangeType.Update:
                        // Update and delete silently ignore items whose StudioData is not a
                        // TestSuiteEntry.
                        if (item.StudioData is TestSuiteEntry updated)
                        {
                            updated.Name = item.Name;
                            changedSuites.Add((TestSuite)updated.Root);
                        }
                        break;
                    case Change.ChangeType.Delete:
                        // Entries without a parent are never deleted. Root is recorded before
                        // RemoveChildInternal detaches the entry.
                        if (item.StudioData is TestSuiteEntry deleted && deleted.Parent != null)
                        {
                            changedSuites.Add((TestSuite)deleted.Root);
                            deleted.Parent.RemoveChildInternal(deleted);
                        }
                        break;
                }
            }

            // Saving runs only after every change has been applied, so if a change throws, no file
            // is written.
            foreach (var suite in changedSuites)
                FileService.SafeFileSave(suite.FileName, suite.ToXmlDoc(), true);

            // All work runs synchronously on the caller's thread, so the returned task is already
            // complete.
            return Task.FromResult(state.Commit());
        }

        /// <summary>Reloads the open test suite views from their files.</summary>
        public void UpdateView()
        {
            var solution = GetCurrentlyOpenRxSolution();
            if (!solution.HasValue)
                return;
            // Each suite comes from a fresh snapshot, so it is reread from its file before the
            // view is updated.
            foreach (var suite in solution.Value.AllSuites)
                RxTestingUtil.UpdateTestingView((TestSuite)suite.StudioData, true);
        }

        public void AddToSolutionFolder(AbsoluteFilePath path)
        {
            SolutionFolderUtil.AddToSolutionFolder(ProjectService.OpenSolution, path);
        }

        public void RemoveFromSolutionFolder(string solutionItemName)
        {
            var solution = ProjectService.OpenSolution;
            if (solution == null)
                return;
            // The item name is resolved against the solution directory. For example, directory Sol
            // with name a.txt becomes Sol/a.txt.
            SolutionFolderUtil.RemoveFileFromSolutionFolder(solution, AbsoluteFilePath.FromString(Path.Combine(solution.Directory, solutionItemName)));
        }

        public void SaveCurrentSolution()
        {
            ProjectService.SaveSolution();
        }

        public void ShowErrorMessage(string caption, string message)
        {
            // Caption and message are joined into one text, for example Sync and failed give
            // "Sync: failed".
            MessageService.ShowError(caption + ": " + message);
        }

        public void SafeThreadAsyncCall(Action action)
        {
            WorkbenchSingleton.SafeThreadAsyncCall(action);
        }

        public void SetStatusBarMessage(string message, bool highlighted = false)
        {
            WorkbenchSingleton.StatusBar?.SetMessage(message);
        }

        public IStudioProgressMonitor CreateProgressMonitor()
        {
            // Each call returns a new monitor. All monitors share the status bar, so disposing one
            // also clears text that another one set.
            return new StatusBarProgressMonitor();
        }

        /// <summary>The task name goes to the status bar; disposing it clears the bar.</summary>
        private sealed class StatusBarProgressMonitor : IStudioProgressMonitor
        {
            private string taskName;

            public string TaskName
            {
                get { return taskName; }
                // The name is stored even when there is no status bar. In that case nothing is
                // shown.
                set { taskName = value; WorkbenchSingleton.StatusBar?.SetMessage(value); }
            }

            public void Dispose()
            {
                WorkbenchSingleton.StatusBar?.SetMessage(string.Empty);
            }
        }
    }
}

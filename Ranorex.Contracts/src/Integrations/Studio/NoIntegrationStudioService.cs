/*
 * A do-nothing studio service for when no studio is attached. Solution queries return empty
 * options, applying changes completes at once with an empty id mapping, and view, folder, save,
 * message and status-bar calls are ignored.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ranorex.Common.Threading;
using Ranorex.Common.Types;
using Ranorex.Contracts.Integrations;
using Ranorex.Contracts.Integrations.Studio.Types;

namespace Ranorex.Contracts.Integrations.Studio
{
    internal class NoIntegrationStudioService : IIntegrationStudioService
    {
        public Opt<AbsoluteDirPath> GetCurrentlyOpenRxSolutionDirPath() => Opt<AbsoluteDirPath>.None;

        Opt<RxSolution> IIntegrationStudioService.GetCurrentlyOpenRxSolution()
            => default(Opt<RxSolution>);

        /// <summary>
        /// The returned dictionary is always empty, so callers find no id remapping for any applied
        /// change.
        /// </summary>
        Task<IReadOnlyDictionary<SuperId, SuperId>> IIntegrationStudioService.ApplyChangesAsync(StudioChangeCollection changes, IntervalProgress<string> progress)
            => Task.FromResult<IReadOnlyDictionary<SuperId, SuperId>>(new Dictionary<SuperId, SuperId>());

        void IIntegrationStudioService.UpdateView()
        {
        }

        public ProjectType DefaultProjectType { get; set; } = ProjectType.CSharp;

        public void AddToSolutionFolder(AbsoluteFilePath path)
        {
        }

        public void RemoveFromSolutionFolder(string solutionItemName)
        {
        }

        public void SaveCurrentSolution()
        {
        }

        /// <summary>
        /// Each event starts with an empty handler so it is never null, though this class never
        /// raises any of them.
        /// </summary>
        public event EventHandler SolutionClosed = (c, e) => { };
        public event EventHandler<ProjectItemChangedEventArgs> ProjectItemAdded = (c, e) => { };
        public event EventHandler<ProjectItemChangedEventArgs> ProjectItemRemoved = (c, e) => { };
        public event EventHandler<ProjectItemChangedEventArgs> ProjectItemMoved = (c, e) => { };
        public event EventHandler SolutionLoaded = (c, e) => { };

        public void ShowErrorMessage(string caption, string message)
        {
        }

        /// <summary>
        /// Runs the action at once on the calling thread; a null action is skipped.
        /// </summary>
        public void SafeThreadAsyncCall(Action action)
        {
            action?.Invoke();
        }

        public void SetStatusBarMessage(string message, bool highlighted = false)
        {
        }

        /// <summary>
        /// Each call returns a new monitor whose disposal does nothing and whose task name is only
        /// stored.
        /// </summary>
        public IStudioProgressMonitor CreateProgressMonitor() => new NoProgressMonitor();

        private class NoProgressMonitor : IStudioProgressMonitor, IDisposable
        {
            public void Dispose()
            {
            }

            public string TaskName { get; set; }
        }
    }
}

/*
 * Runs the XML merge on a thread-pool thread and acts as its callback for every conflict it leaves
 * for the user. ResolveConflictsAsync hands MergeFiles three callbacks: AskUser for each conflict,
 * a count callback that sets ConflictCount through the UI context, and a file-type callback that
 * sets FileType directly on the worker thread. AskUser first builds the conflict view and
 * preselects a resolution on the UI context, then blocks the worker on a semaphore until
 * ResolveCommand releases it. After the release it reads SelectedResolution and raises Progress by
 * one. ResolveConflictsAsync must be started after construction, so the UI context is already
 * captured.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Core.Telemetry;
using Ranorex.Core;
using Ranorex.Core.Telemetry;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using Ranorex.Tools.Logic.Merging;
using Ranorex.Tools.Services;
using Ranorex.Tools.Utils.Input;
using Ranorex.Tools.ViewModels.Implementations.Runtime.Factories;
using Ranorex.Tools.ViewModels.Interfaces;

namespace Ranorex.Tools.ViewModels.Implementations.Runtime
{
    /// <summary>
    /// The main page: runs the merge in the background and, for each conflict the automatic resolvers leave,
    /// shows it and waits until the user resolves it with the selected resolution.
    /// </summary>
    internal sealed class ConflictResolutionVm : ViewModel, IConflictResolutionVm
    {
        private readonly IMergerLogic<XmlNode> mergerLogic;
        private readonly IConfiguration<MergerSettings> config;
        private readonly AppInput appInput;
        private readonly DiffPartVmFactory diffPartVmFactory = new DiffPartVmFactory();
        /// <summary>
        /// Starts at zero, so each Wait in AskUser blocks until ResolveCommand calls Release; each
        /// release lets one waiting conflict go on.
        /// </summary>
        private readonly SemaphoreSlim resolved = new SemaphoreSlim(0);
        private readonly SynchronizationContext uiContext;

        public ConflictResolutionVm(IMergerLogic<XmlNode> mergerLogic, IConfiguration<MergerSettings> config, AppInput appInput)
        {
            this.mergerLogic = mergerLogic.CheckNotNull(nameof(mergerLogic));
            this.config = config.CheckNotNull(nameof(config));
            this.appInput = appInput.CheckNotNull(nameof(appInput));
            // Captured here, so the object should be built on the UI thread; without a current
            // context, a plain SynchronizationContext runs Send callbacks synchronously on the
            // calling thread.
            this.uiContext = SynchronizationContext.Current ?? new SynchronizationContext();
            // Enabled only while a resolution is selected; the SelectedResolution setter raises
            // CanExecuteChanged, so the button follows the selection.
            this.ResolveCommand = new DelegateCommand(() => this.resolved.Release(), () => this.SelectedResolution != null);
        }

        public ICommand ResolveCommand { get; }

        private ConflictType conflictType;

        public ConflictType ConflictType
        {
            get => this.conflictType;
            private set => this.SetProperty(ref this.conflictType, value, nameof(this.ConflictType));
        }

        private IConflictVm conflictVm;

        public IConflictVm ConflictVm
        {
            get => this.conflictVm;
            private set => this.SetProperty(ref this.conflictVm, value, nameof(this.ConflictVm));
        }

        private UserResolution selectedResolution;

        public UserResolution SelectedResolution
        {
            get => this.selectedResolution;
            set
            {
                this.SetProperty(ref this.selectedResolution, value, nameof(this.SelectedResolution));
                // Skipped while no conflict is shown yet, for example when the first selection
                // arrives before ConflictVm is set.
                this.ConflictVm?.ComparisonVm.HighlightSelectedDiffPart(Opt.From(value));
                ((DelegateCommand)this.ResolveCommand).RaiseCanExecuteChanged();
            }
        }

        private int progress;

        public int Progress
        {
            get => this.progress;
            set => this.SetProperty(ref this.progress, value, nameof(this.Progress));
        }

        private int conflictCount;

        /// <summary>
        /// The conflicts the merge expects the user to resolve.
        /// </summary>
        public int ConflictCount
        {
            get => this.conflictCount;
            private set => this.SetProperty(ref this.conflictCount, value, nameof(this.ConflictCount));
        }

        public FileType FileType { get; private set; }

        public Task<MergeResult<XmlNode>> ResolveConflictsAsync()
        {
            // Task.Run keeps the UI thread free, because AskUser blocks the worker thread while
            // the user decides; MergeFiles returns the merge result only after every conflict has
            // been answered.
            return Task.Run(() => this.mergerLogic.MergeFiles(
                this.appInput,
                this.AskUser,
                count => this.uiContext.Send(_ => this.ConflictCount = count, null),
                fileType => this.FileType = fileType));
        }

        /// <summary>
        /// Tracks the use of the merge tool; an abort is tracked the same way.
        /// </summary>
        public void SendTelemetryEvent(bool aborted)
        {
            RxTelemetry.Client.CoreEvents.Track(CoreEvent.MagicMerger);
        }

        private ConflictResolution AskUser(MergeConflict<XmlNode> conflict)
        {
            // Send is synchronous, so the new conflict and its default selection are in place
            // before the worker reaches the Wait below.
            this.uiContext.Send(_ =>
            {
                this.ConflictType = conflict.Type;
                this.ConflictVm = new ConflictVm(conflict, conflict.AllowedResolutions, this.diffPartVmFactory, this.config, this.appInput);
                // Preselects the first allowed resolution; with no resolutions this is null and
                // ResolveCommand stays disabled.
                this.SelectedResolution = this.ConflictVm.Resolutions.FirstOrDefault();
            }, null);

            this.resolved.Wait();

            // Read on the worker thread after the release, so it is the resolution selected when
            // the user ran the command.
            var resolution = this.SelectedResolution.Resolution;
            // Progress goes up by one per answered conflict, so after three conflicts it reads 3.
            this.uiContext.Send(_ => this.Progress++, null);
            return resolution;
        }
    }
}

/*
 * Holds the mine, theirs and base diff panes for one merge conflict. Each pane is built by the
 * diff part factory from the matching file in AppInput and the current data format. The starting
 * format is read from the DiffView setting in config. Assigning DataFormat writes that setting
 * back and rebuilds all three panes, so the next instance opens in the last chosen format.
 * HighlightSelectedDiffPart separately tracks which user resolution, if any, is selected.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Ranorex.Common.Validation;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Mvvm;
using Ranorex.Tools.Services;
using Ranorex.Tools.Utils.Input;
using Ranorex.Tools.ViewModels.Interfaces;
using Ranorex.Tools.ViewModels.Interfaces.Factories;

namespace Ranorex.Tools.ViewModels.Implementations.Runtime
{
    internal sealed class ComparisonVm : ViewModel, IComparisonVm
    {
        private readonly AppInput appInput;
        private readonly MergeConflict<XmlNode> conflict;
        private readonly IConfiguration<MergerSettings> config;
        private readonly IDiffPartVmFactory diffPartVmFactory;

        /// <summary>
        /// Replaced wholesale on each format change, as are theirs and basevm.
        /// </summary>
        private IDiffPartVm mine;

        public IDiffPartVm Mine
        {
            get => this.mine;
            set => this.SetProperty(ref this.mine, value, nameof(this.Mine));
        }

        private IDiffPartVm theirs;

        public IDiffPartVm Theirs
        {
            get => this.theirs;
            set => this.SetProperty(ref this.theirs, value, nameof(this.Theirs));
        }

        private IDiffPartVm basevm;

        public IDiffPartVm Base
        {
            get => this.basevm;
            set => this.SetProperty(ref this.basevm, value, nameof(this.Base));
        }

        private DiffType dataFormat;

        public DiffType DataFormat
        {
            get => this.dataFormat;
            // All three steps run on every assignment, even one with the current value, because
            // the result of SetProperty is not checked.
            set
            {
                this.SetProperty(ref this.dataFormat, value, nameof(this.DataFormat));
                this.config.SetValue(s => s.DiffView = value);
                // This must come after SetProperty. ActivateCurrentDataFormat reads the DataFormat
                // property, so rebuilding first would create the panes in the old format.
                this.ActivateCurrentDataFormat();
            }
        }

        public ICommand CommendSetDataFormat { get; }

        private ConflictResolution selectedResolution;

        public ConflictResolution SelectedResolution
        {
            get => this.selectedResolution;
            set => this.SetProperty(ref this.selectedResolution, value, nameof(this.SelectedResolution));
        }

        private bool hasSelection;

        public bool HasSelection
        {
            get => this.hasSelection;
            set => this.SetProperty(ref this.hasSelection, value, nameof(this.HasSelection));
        }

        public IEnumerable<DiffType> AvailableDataFormats
        {
            get
            {
                // Only these two formats are offered, Structural then Tree, and they are yielded
                // afresh on each enumeration.
                yield return DiffType.Structural;

                yield return DiffType.Tree;
            }
        }

        public ComparisonVm(MergeConflict<XmlNode> conflict, IDiffPartVmFactory diffPartVmFactory, IConfiguration<MergerSettings> config, AppInput appInput)
        {
            this.appInput = appInput;
            this.conflict = conflict.CheckNotNull(nameof(conflict));
            this.config = config.CheckNotNull(nameof(config));
            this.diffPartVmFactory = diffPartVmFactory.CheckNotNull(nameof(diffPartVmFactory));
            // Assigned to the field rather than the property, so construction neither writes the
            // setting back nor builds the panes twice.
            this.dataFormat = config.GetValue(s => s.DiffView, DiffType.Text);
            this.ActivateCurrentDataFormat();
        }

        public void HighlightSelectedDiffPart(Common.Types.Opt<UserResolution> resolutionOpt)
        {
            this.HasSelection = resolutionOpt.HasValue;
            // An empty option clears HasSelection but leaves SelectedResolution at its previous
            // value.
            if (resolutionOpt.HasValue)
                this.SelectedResolution = resolutionOpt.Value.Resolution;
        }

        private void ActivateCurrentDataFormat()
        {
            // Each pane gets its side, the shared conflict and its own file: left for Mine, right
            // for Theirs and base for Base.
            this.Mine = this.diffPartVmFactory.CreateTextDiffPartVm(DiffSide.Mine, this.conflict, this.appInput.LeftFile, this.DataFormat);
            this.Theirs = this.diffPartVmFactory.CreateTextDiffPartVm(DiffSide.Theirs, this.conflict, this.appInput.RightFile, this.DataFormat);
            this.Base = this.diffPartVmFactory.CreateTextDiffPartVm(DiffSide.Base, this.conflict, this.appInput.BaseFile, this.DataFormat);
        }
    }
}

/*
 * View model for the source control integration dialog. The constructor picks the configuration
 * control from the repository's source control and the close-button caption. It allows merge-tool
 * registration only for Git repositories. CommandApplyDoNotShowAgain registers the supplied merge
 * tools and unregisters the obsolete one when merging is both allowed and chosen. In every case it
 * then writes the DoNotShowAgain flag into the shared DontShowAgainViewModel, the same object
 * CoreSourceControlService reads before showing the dialog.
 */
using System.Collections.Generic;
using Ranorex.Common.Validation;
using Ranorex.Libs.SourceControl.Controls.Svn;
using Ranorex.Libs.SourceControl.Logic.Integration;
using Ranorex.Libs.SourceControl.Logic.Integration.MergeTools;
using Ranorex.Libs.SourceControl.Logic.Integration.Svn;
using Ranorex.Libs.SourceControl.Logic.Integration.Tfs;
using Ranorex.Libs.SourceControl.ViewModels.Git;
using Ranorex.Libs.SourceControl.ViewModels.Svn;
using Ranorex.Libs.SourceControl.ViewModels.Tfs;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using Ranorex.Libs.SourceControl.Resources;
using Ranorex.Libs.SourceControl.Logic.Integration.Git;
using Ranorex.Controls;

namespace Ranorex.Libs.SourceControl.ViewModels
{
    internal sealed class SrcControlIntegrationVm : ViewModel, ISrcControlIntegrationVm
    {
        private readonly DontShowAgainViewModel dontShowAgainViewModel;
        private System.Windows.Controls.UserControl configControl;
        private bool doNotShowAgain;

        /// <summary>
        /// Fixed by the constructor to whether the source control is Git; the setter lets outside
        /// code change it afterwards.
        /// </summary>
        public bool IsMergerAllowed { get; set; } = false;
        /// <summary>
        /// The user's choice, on by default; it has an effect only when IsMergerAllowed is also
        /// true.
        /// </summary>
        public bool UseMerger { get; set; } = true;

        public SrcControlIntegrationVm(IRepository repository, IEnumerable<IMergeTool> mergeTools, DontShowAgainViewModel dontShowAgainViewModel, IMergeTool mergeToolToRemove)
        {
            repository.CheckNotNull(nameof(repository));
            mergeTools.CheckNotNull(nameof(mergeTools));
            mergeToolToRemove.CheckNotNull(nameof(mergeToolToRemove));
            this.dontShowAgainViewModel = dontShowAgainViewModel.CheckNotNull(nameof(dontShowAgainViewModel));

            var sourceControl = repository.SourceControl;
            bool isGit = sourceControl is GitSourceControl;
            this.IsMergerAllowed = isGit;

            // Git gets a save-and-proceed caption because closing the dialog applies the
            // merge-tool registration; other systems get a plain close caption.
            this.CloseButtonText = isGit ? SourceControlDialogResources.SaveAndProceedText : SourceControlDialogResources.CloseButtonText;
            this.ConfigurationControl = sourceControl.CreateConfigurationControl();
            // The lambda keeps the constructor's arguments, so the command later acts on these
            // same tools and repository.
            this.CommandApplyDoNotShowAgain = new DelegateCommand(() => RegisterMergeTools(mergeTools, repository, mergeToolToRemove));
        }

        public System.Windows.Input.ICommand CommandApplyDoNotShowAgain { get; }

        public System.Windows.Controls.UserControl ConfigurationControl
        {
            get => this.configControl;
            set => SetProperty(ref this.configControl, value);
        }

        public string CloseButtonText { get; }

        public bool DoNotShowAgain
        {
            get => this.doNotShowAgain;
            set => SetProperty(ref this.doNotShowAgain, value);
        }

        private void RegisterMergeTools(IEnumerable<IMergeTool> register, IRepository repository, IMergeTool mergeToolToRemove)
        {
            if (this.UseMerger && this.IsMergerAllowed)
            {
                foreach (var mergeTool in register)
                {
                    repository.SourceControl.RegisterMergeTool(mergeTool, repository);
                }

                // The obsolete tool is unregistered only after all new tools are registered, and
                // only inside the Git-and-enabled branch.
                repository.SourceControl.UnregisterMergeTool(mergeToolToRemove, repository);
            }
            // Runs whether or not tools were registered, so the opt-out choice is always saved
            // when the command executes.
            dontShowAgainViewModel.ApplyDoNotShowAgainState(this.DoNotShowAgain);
        }
    }
}

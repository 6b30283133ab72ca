/*
 * Decides whether the source control integration dialog should appear for a directory, and shows
 * it modally when it should. ExecuteShowDialogLogic asks the injected integration for the
 * directory's source control. It builds the tree and blob merge tools to register, the repo merge
 * tool to remove, and a don't-show-again view model keyed by a fixed string. It returns false
 * without showing anything when no source control is found, when the first merge tool is already
 * registered, or when the user has opted out. Otherwise it hands all of these to the dialog's view
 * model, shows the dialog, and returns true.
 */
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Libs.SourceControl.Controls;
using Ranorex.Libs.SourceControl.Logic.Integration;
using Ranorex.Libs.SourceControl.Logic.Integration.MergeTools;
using Ranorex.Libs.SourceControl.ViewModels;
using Ranorex.Mvvm;
using Ranorex.Controls;
using Window = System.Windows.Window;

namespace Ranorex.Libs.SourceControl
{
    internal sealed class CoreSourceControlService : ISourceControlService
    {
        private readonly ISourceControlIntegration srcControlIntegration;
        public CoreSourceControlService(ISourceControlIntegration srcControlIntegration)
        {
            // The integration is required for every call, so a null argument is rejected here
            // rather than on the first dialog request.
            this.srcControlIntegration = srcControlIntegration.CheckNotNull(nameof(srcControlIntegration));
        }

        public bool ShowSourceControlIntegrationDialog(AbsoluteDirPath dir, AbsoluteDirPath ranorexBinPath, Window owner)
        {
            dir.CheckNotNull(nameof(dir));
            ranorexBinPath.CheckNotNull(nameof(ranorexBinPath));

            // Only dir and ranorexBinPath are checked; owner is passed straight through as the
            // dialog's owner window.
            return ExecuteShowDialogLogic(dir, ranorexBinPath, owner);
        }

        private bool ExecuteShowDialogLogic(AbsoluteDirPath dir, AbsoluteDirPath ranorexBinPath, Window owner)
        {
            // The candidate is optional: HasValue is false when the integration finds no source
            // control for dir, and that case returns false before Value is read.
            var sourceControlCandidate = srcControlIntegration.GetSourceControlForDir(dir);
            // Both tools and the removal tool are built from ranorexBinPath, so they point at the
            // binaries of the running installation.
            var mergeTools = new System.Collections.Generic.List<IMergeTool>
                {
                    new RanorexTreeMergeTool(ranorexBinPath),
                    new RanorexBlobMergeTool(ranorexBinPath)
                };
            var mergeToolToRemove = new RanorexRepoMergeTool(ranorexBinPath);
            var dontShowAgainVm = new DontShowAgainViewModel(() => "SourceControlIntegrationDialog");

            if (!sourceControlCandidate.HasValue)
            {
                return false;
            }
            // Only the first tool, the tree merge tool, is checked. If it is already registered,
            // the tool set is reconfigured for this version silently and no dialog is shown, even
            // if the user never opted out.
            if (sourceControlCandidate.Value.IsMergeToolRegistered(mergeTools.First()))
            {
                sourceControlCandidate.Value.ConfigureForThisRanorexVersion(mergeTools);
                return false;
            }
            // The opt-out is checked after the registration test, so an opted-out user with
            // unregistered tools still gets no dialog.
            if (dontShowAgainVm.DoNotShowAgain)
            {
                return false;
            }
            
            var dialog = new SourceControlDialog(new SrcControlIntegrationVm(sourceControlCandidate.Value,
                mergeTools, dontShowAgainVm, mergeToolToRemove))
            {
                Owner = owner
            };
            // ShowDialog blocks until the dialog closes; its result is ignored, and true only
            // reports that the dialog was shown.
            dialog.ShowDialog();
            return true;
        }
    }
}

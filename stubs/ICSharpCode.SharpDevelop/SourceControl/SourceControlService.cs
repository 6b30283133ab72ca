// Stand-in of the IDE framework fork's source-control service (ICSharpCode.SharpDevelop, not served): the current
// provider, the known providers and the wizard's finished event. The merge-tool integration dialog is the fork's WPF
// dialog: this host logs that it would show it.
using System;
using System.Collections.Generic;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.SourceControl
{
    public class SourceControlService
    {
        public static AbstractSourceControl CurrentSourceControl { get; set; }

        public static readonly List<ISourceControlInfo> SourceControlInfos = new List<ISourceControlInfo>();

        public static ISourceControlInfo selectedSourceControlInfo;

        public static event EventHandler<WizardFinishedEventArgs> SourceControlWizardFinished;

        public static void ShowMergeToolIntegrationDialog()
        {
            LoggingService.Info("Merge tool integration dialog (WPF) not shown by this host");
        }

        public static void TrackCommit(string sourceControlName)
        {
            LoggingService.Info("Commit through " + sourceControlName);
        }

        public class WizardFinishedEventArgs : EventArgs
        {
            public WizardFinishedEventArgs(ISourceControlInfo selected, SourceControlWizardCommand command)
            {
                Selected = selected;
                Command = command;
            }

            public ISourceControlInfo Selected { get; }

            /// <summary>The provider chosen in the wizard (the selected source-control info).</summary>
            public ISourceControlInfo SourceControlProviderInfo => Selected;

            public SourceControlWizardCommand Command { get; }
        }
    }
}

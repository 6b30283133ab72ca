/*
 * Holds no state or behaviour. The shown code only constructs it to pass to
 * GitConfigurationControl in the design-time view model.
 */
using System.Windows;
using Ranorex.Common.Validation;
using Ranorex.Libs.SourceControl.Controls.Tfs;
using Ranorex.Libs.SourceControl.Logic.Integration.Git;
using Ranorex.Libs.SourceControl.Logic.Integration.Tfs;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using Ranorex.Common;
using Ranorex.Common.Types;

namespace Ranorex.Libs.SourceControl.ViewModels.Git
{
    internal sealed class GitConfigurationVm 
    {
        public GitConfigurationVm()
        {
        }
    }
}

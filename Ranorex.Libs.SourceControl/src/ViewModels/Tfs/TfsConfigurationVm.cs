/*
 * An empty view model with no fields, properties or logic; its constructor does nothing.
 */
using System.Windows;
using Ranorex.Common.Validation;
using Ranorex.Libs.SourceControl.Logic.Integration.Svn;
using Ranorex.Libs.SourceControl.Logic.Integration.Tfs;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using Ranorex.Common;

namespace Ranorex.Libs.SourceControl.ViewModels.Tfs
{
    internal sealed class TfsConfigurationVm
    {
        public TfsConfigurationVm()
        {
        }
    }
}

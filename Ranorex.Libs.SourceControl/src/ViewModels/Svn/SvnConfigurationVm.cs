/*
 * An empty view model: it holds no state and its constructor does nothing.
 */
using System.Windows;
using Ranorex.Common.Validation;
using Ranorex.Libs.SourceControl.Logic.Integration.Svn;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using Ranorex.Common;

namespace Ranorex.Libs.SourceControl.ViewModels.Svn
{
    internal sealed class SvnConfigurationVm
    {
        public SvnConfigurationVm()
        {
        }
    }
}

/*
 * Contract for showing the source control integration dialog for a directory, with a binaries path
 * and owner window.
 */
using System.Windows;
using Ranorex.Common.Types;

namespace Ranorex.Libs.SourceControl
{
    internal interface ISourceControlService
    {
        bool ShowSourceControlIntegrationDialog(
            AbsoluteDirPath dir,
            AbsoluteDirPath ranorexBinPath,
            Window owner);
    }
}

/*
 * Contract for one kind of source control: a display name, its WPF configuration panel, repository
 * detection and merge tool registration, with each merge tool call receiving the target repository
 * explicitly.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Common.Types;
using Ranorex.Libs.SourceControl.Logic.Integration.MergeTools;

namespace Ranorex.Libs.SourceControl.Logic.Integration
{
    internal interface ISourceControl
    {
        string Name { get; }

        /// <summary>
        /// The returned UserControl matches the type of
        /// ISrcControlIntegrationVm.ConfigurationControl, so it can be placed there.
        /// </summary>
        UserControl CreateConfigurationControl();
        
        /// <summary>
        /// Is Ranorex registered as external difftool
        /// </summary>
        bool IsMergeToolRegistered(IMergeTool mergeTool, IRepository repository);

        void RegisterMergeTool(IMergeTool mergeTool, IRepository repository);

        void UnregisterMergeTool(IMergeTool mergeTool, IRepository repository);

        /// <summary>
        /// Yields an Opt, so a directory outside this system's repositories gives no repository.
        /// </summary>
        Opt<IRepository> IsUnderSourceControl(AbsoluteDirPath dir);

        void ConfigureForThisRanorexVersion(IMergeTool mergeTool, IRepository repository);
    }
}

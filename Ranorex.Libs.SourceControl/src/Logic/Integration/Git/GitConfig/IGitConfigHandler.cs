/*
 * Contract for checking, replacing and removing named sections in a Git config file, each call
 * taking the file's absolute path.
 */
using Ranorex.Common.Types;

namespace Ranorex.Libs.SourceControl.Logic.Integration.Git.GitConfig
{
    internal interface IGitConfigHandler
    {
        bool ContainsSection(AbsoluteFilePath path, string sectionName, string sectionKey);

        void UpdateSection(AbsoluteFilePath path, GitConfigSection section);

        void RemoveSectionFromConfig(AbsoluteFilePath path, string sectionName);
    }
}

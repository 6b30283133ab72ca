/*
 * Contract for testing whether a Git attributes file exists, loading it as a GitAttributeFile and
 * writing one back.
 */
using Ranorex.Common.Types;

namespace Ranorex.Libs.SourceControl.Logic.Integration
{
    internal interface IGitAttributeHandler
    {
        bool FileExists(AbsoluteFilePath gitAttrFilePath);

        Git.GitAttribute.GitAttributeFile GetFile(AbsoluteFilePath gitAttrFilePath);
        
        void WriteFile(Git.GitAttribute.GitAttributeFile file);
    }
}

/*
 * Contract mapping a directory to its repository, as an optional value.
 */
using Ranorex.Common.Types;

namespace Ranorex.Libs.SourceControl.Logic.Integration
{
    internal interface ISourceControlIntegration
    {
        Opt<IRepository> GetSourceControlForDir(AbsoluteDirPath dir);
    }
}

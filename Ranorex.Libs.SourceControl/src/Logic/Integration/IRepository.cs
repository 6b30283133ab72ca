/*
 * Contract for a repository at a local directory, linked to the ISourceControl that handles it,
 * with calls to check, register and unregister merge tools.
 */
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Libs.SourceControl.Logic.Integration.MergeTools;

namespace Ranorex.Libs.SourceControl.Logic.Integration
{
    internal interface IRepository
    {
        AbsoluteDirPath LocalPath { get; }

        ISourceControl SourceControl { get; }

        bool IsMergeToolRegistered(IMergeTool mergeTool);

        void UnregisterMergeTool(IMergeTool mergeTool);

        void RegisterMergeTool(IMergeTool mergeTool);

        /// <summary>
        /// Takes a whole sequence of tools, whereas the ISourceControl counterpart takes one tool
        /// and the repository.
        /// </summary>
        void ConfigureForThisRanorexVersion(IEnumerable<IMergeTool> mergeTools);
    }
}

using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Data;

namespace Ranorex.Controls
{
    /// <summary>
    /// Computes the completion list of an RxPath token in the background; ListComplete is raised
    /// when ResultList and PrefixHint can be read.
    /// </summary>
    public interface IRxPathCompletionProvider
    {
        event EventHandler ListComplete;

        IList<CompletionToken> ResultList { get; }

        string PrefixHint { get; }

        void ConfigureValueCompletionListAsync(RxPath bestPrefixPath, IList<Core.Path.PathTokenType> lookAheadTokens,
                    int currentTokenIndex, IList<Core.Path.RxPathToken> tokens, bool inPredicate, IDataProvider dataProvider);

        void RunAsync();

        void AbortAsync();
    }
}

using System.Collections.Generic;
using Ranorex.Common.Validation;

namespace Ranorex.Libs.SourceControl.Logic.Integration.Git.GitConfig
{
    /// <summary>
    /// A section of a git config file, e.g. <c>merge "rx-tree-merge"</c>, with the keys to set in it.
    /// </summary>
    internal sealed class GitConfigSection
    {
        public GitConfigSection(string name, IReadOnlyDictionary<string, string> keys)
        {
            this.Name = name.CheckNotNull(nameof(name));
            this.Keys = keys.CheckNotNull(nameof(keys));
        }

        public string Name { get; }

        public IReadOnlyDictionary<string, string> Keys { get; }
    }
}

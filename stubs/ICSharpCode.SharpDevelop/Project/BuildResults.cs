// Stand-in of the IDE framework's build results (ICSharpCode.SharpDevelop, not served): the errors and warnings of a
// build and what it built.
using System.Collections.Generic;
using System.Linq;

namespace ICSharpCode.SharpDevelop.Project
{
    public class BuildResults
    {
        public List<BuildError> Errors { get; } = new List<BuildError>();

        public List<IBuildable> BuiltProjects { get; } = new List<IBuildable>();

        public int ErrorCount => Errors.Count(e => !e.IsWarning);
    }
}

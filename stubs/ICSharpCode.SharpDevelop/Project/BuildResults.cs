// Stand-in of the IDE framework's build results (ICSharpCode.SharpDevelop, not served): the errors and warnings of a build.
using System.Collections.Generic;
using System.Linq;

namespace ICSharpCode.SharpDevelop.Project
{
    public class BuildResults
    {
        public List<BuildError> Errors { get; } = new List<BuildError>();

        public int ErrorCount => Errors.Count(e => !e.IsWarning);

        public int WarningCount => Errors.Count(e => e.IsWarning);
    }
}

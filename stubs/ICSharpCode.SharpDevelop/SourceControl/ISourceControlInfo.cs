// Stand-in of the IDE framework fork's source-control provider description (ICSharpCode.SharpDevelop, not served).
using System;

namespace ICSharpCode.SharpDevelop.SourceControl
{
    public interface ISourceControlInfo
    {
        string Name { get; }
        string ShortName { get; }
        Type SourceControlType { get; }
    }
}

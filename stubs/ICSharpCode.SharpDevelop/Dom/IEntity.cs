// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a class or member of a parsed file.
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IEntity : ICompletionEntry
    {
        new string Name { get; }

        string FullyQualifiedName { get; }

        string Namespace { get; }

        string DotNetName { get; }

        string Documentation { get; }

        DomRegion Region { get; }

        DomRegion BodyRegion { get; }

        IClass DeclaringType { get; }

        IList<IAttribute> Attributes { get; }

        bool IsPublic { get; }

        bool IsInternal { get; }

        bool IsStatic { get; }

        IProjectContent ProjectContent { get; }
    }
}

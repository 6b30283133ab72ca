// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a class, struct or interface of a parsed file; a partial class's parts are joined in its compound class.
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IClass : IEntity
    {
        ICompilationUnit CompilationUnit { get; }

        ClassType ClassType { get; }

        IList<IMethod> Methods { get; }

        IList<IProperty> Properties { get; }

        IList<IField> Fields { get; }

        IList<IClass> InnerClasses { get; }

        IList<IReturnType> BaseTypes { get; }

        bool IsPartial { get; }

        IClass GetCompoundClass();

        IEnumerable<IClass> ClassInheritanceTree { get; }

        bool IsTypeInInheritanceTree(IClass possibleBaseClass);
    }
}

// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a method or constructor.
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IMethod : IMember
    {
        IList<IParameter> Parameters { get; }

        bool IsConstructor { get; }

        bool IsAccessible(IClass callingClass, bool isAccessThoughReferenceOfCurrentClass);
    }
}

// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): an attribute on a class or member, with its positional arguments (literal values).
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IAttribute
    {
        IReturnType AttributeType { get; }

        IList<object> PositionalArguments { get; }

        DomRegion Region { get; }
    }
}

// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): an attribute read from a parsed file, with the values of its literal positional arguments.
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Dom
{
    public class DefaultAttribute : IAttribute
    {
        public DefaultAttribute(IReturnType attributeType)
        {
            AttributeType = attributeType;
        }

        public IReturnType AttributeType { get; }

        public IList<object> PositionalArguments { get; } = new List<object>();

        public DomRegion Region { get; set; }
    }
}

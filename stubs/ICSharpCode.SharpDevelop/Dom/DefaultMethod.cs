// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a method or constructor read from a parsed file.
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Dom
{
    public class DefaultMethod : AbstractMember, IMethod
    {
        public DefaultMethod(IClass declaringType, string name) : base(declaringType, name)
        {
        }

        public IList<IParameter> Parameters { get; } = new List<IParameter>();

        public bool IsConstructor { get; set; }
    }
}

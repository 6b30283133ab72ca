// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a property read from a parsed file.
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Dom
{
    public class DefaultProperty : AbstractMember, IProperty
    {
        public DefaultProperty(IClass declaringType, string name) : base(declaringType, name)
        {
        }

        public DomRegion GetterRegion { get; set; }

        public DomRegion SetterRegion { get; set; }
    }
}

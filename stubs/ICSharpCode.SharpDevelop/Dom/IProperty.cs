// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a property; its getter and setter regions.
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IProperty : IMember
    {
        DomRegion GetterRegion { get; }

        DomRegion SetterRegion { get; }
    }
}

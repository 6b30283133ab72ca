// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): a declaration with a name, modifiers and attributes.
using System.Collections.Generic;

namespace ICSharpCode.NRefactory.Ast
{
    public abstract class AttributedNode : AbstractNode
    {
        public string Name { get; set; }

        public Modifiers Modifier { get; set; }

        public List<Attribute> Attributes { get; } = new List<Attribute>();
    }
}

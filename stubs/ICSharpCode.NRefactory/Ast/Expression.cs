// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): an expression node.
namespace ICSharpCode.NRefactory.Ast
{
    public abstract class Expression : AbstractNode
    {
    }
}

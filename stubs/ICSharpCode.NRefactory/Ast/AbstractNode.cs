// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Ast, not served): the base of the syntax tree nodes
namespace ICSharpCode.NRefactory.Ast
{
    public abstract class AbstractNode : INode
    {
    }
}

// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Ast, not served): a syntax tree node
namespace ICSharpCode.NRefactory.Ast
{
    public interface INode
    {
    }
}

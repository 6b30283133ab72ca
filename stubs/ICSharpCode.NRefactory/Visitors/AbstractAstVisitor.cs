// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Visitors, not served): a visitor that walks every child node
namespace ICSharpCode.NRefactory.Visitors
{
    public abstract class AbstractAstVisitor : IAstVisitor
    {
    }
}

// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Visitors, not served): a visitor of the syntax tree
namespace ICSharpCode.NRefactory.Visitors
{
    public interface IAstVisitor
    {
    }
}

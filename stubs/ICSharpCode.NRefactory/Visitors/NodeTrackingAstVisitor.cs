// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Visitors, not served): a visitor told when it enters and leaves each node
namespace ICSharpCode.NRefactory.Visitors
{
    public abstract class NodeTrackingAstVisitor : AbstractAstVisitor
    {
    }
}

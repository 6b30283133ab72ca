// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory.Visitors, not served): the local variables of a method body
namespace ICSharpCode.NRefactory.Visitors
{
    public class LookupTableVisitor : AbstractAstVisitor
    {
    }
}

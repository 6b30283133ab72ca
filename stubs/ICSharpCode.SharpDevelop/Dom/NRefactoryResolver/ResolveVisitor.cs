// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom.NRefactoryResolver, not served): resolves syntax tree expressions
namespace ICSharpCode.SharpDevelop.Dom.NRefactoryResolver
{
    public class ResolveVisitor
    {
    }
}

// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom.NRefactoryResolver, not served): resolves expressions of a parsed file
namespace ICSharpCode.SharpDevelop.Dom.NRefactoryResolver
{
    public class NRefactoryResolver
    {
    }
}

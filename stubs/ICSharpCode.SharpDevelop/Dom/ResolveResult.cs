// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): what an expression stands for
namespace ICSharpCode.SharpDevelop.Dom
{
    public class ResolveResult
    {
    }
}

// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): an expression that stands for a member
namespace ICSharpCode.SharpDevelop.Dom
{
    public class MemberResolveResult : ResolveResult
    {
    }
}

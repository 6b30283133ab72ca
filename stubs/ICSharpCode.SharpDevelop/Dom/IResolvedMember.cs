// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a resolve result that stands for a member.
namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IResolvedMember
    {
        IMember ResolvedMember { get; }
    }
}

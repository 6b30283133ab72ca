// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the base of members
namespace ICSharpCode.SharpDevelop.Dom
{
    public abstract class AbstractMember : IMember
    {
    }
}

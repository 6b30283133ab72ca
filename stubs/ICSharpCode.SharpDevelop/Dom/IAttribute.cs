// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): an attribute on a class or member
namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IAttribute
    {
    }
}

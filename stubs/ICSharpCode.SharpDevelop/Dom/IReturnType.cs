// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a type reference
namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IReturnType
    {
    }
}

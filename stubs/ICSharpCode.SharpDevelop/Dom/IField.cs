// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a field.
namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IField : IMember
    {
    }
}

// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a method parameter
namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IParameter
    {
    }
}

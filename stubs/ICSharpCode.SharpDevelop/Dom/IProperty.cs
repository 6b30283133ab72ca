// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a property
namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IProperty : IMember
    {
    }
}

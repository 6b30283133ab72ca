// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a class of a parsed file
namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IClass : IEntity
    {
    }
}

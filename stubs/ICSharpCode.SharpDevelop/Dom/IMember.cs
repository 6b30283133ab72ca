// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a member of a class.
namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IMember : IEntity
    {
        IReturnType ReturnType { get; }
    }
}

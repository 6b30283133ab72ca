// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the classes of one project
namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IProjectContent
    {
    }
}

// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the classes of a referenced assembly
namespace ICSharpCode.SharpDevelop.Dom
{
    public class ReflectionProjectContent : IProjectContent
    {
    }
}

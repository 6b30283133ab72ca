// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a region of a file (begin and end line and column)
namespace ICSharpCode.SharpDevelop.Dom
{
    public struct DomRegion
    {
    }
}

// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): a line and column
namespace ICSharpCode.SharpDevelop.Dom
{
    public struct TextLocation
    {
    }
}

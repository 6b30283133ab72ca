// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): an expression found in a text
namespace ICSharpCode.SharpDevelop.Dom
{
    public struct ExpressionResult
    {
    }
}

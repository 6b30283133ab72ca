// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): finds the expression at a text offset.
namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IExpressionFinder
    {
        ExpressionResult FindFullExpression(string text, int offset);
    }
}

// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): resolves an expression at a place of a parsed file.
namespace ICSharpCode.SharpDevelop.Dom
{
    public interface IResolver
    {
        ResolveResult Resolve(ExpressionResult expressionResult, ParseInformation parseInfo, string fileContent);
    }
}

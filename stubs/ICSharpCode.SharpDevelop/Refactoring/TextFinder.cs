// Stand-in of the IDE framework's refactoring (ICSharpCode.SharpDevelop.Refactoring, not served): finds a text in a file
namespace ICSharpCode.SharpDevelop.Refactoring
{
    public class TextFinder
    {
    }
}

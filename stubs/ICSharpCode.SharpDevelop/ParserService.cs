// Stand-in of the IDE framework's parser service (ICSharpCode.SharpDevelop, not served): parses the project's code files into the code model
namespace ICSharpCode.SharpDevelop
{
    public static class ParserService
    {
    }
}

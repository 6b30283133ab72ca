// Stand-in of the IDE's resource toolkit add-in (Hornung.ResourceToolkit, not served): the expression finder and resolver of a code file.
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;

namespace Hornung.ResourceToolkit
{
    public static class ResourceResolverService
    {
        public static IExpressionFinder GetExpressionFinder(string fileName) => ParserService.GetExpressionFinder(fileName);

        public static IResolver CreateResolver(string fileName) => ParserService.CreateResolver(fileName);
    }
}

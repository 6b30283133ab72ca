// Stand-in of the IDE framework's refactoring (ICSharpCode.SharpDevelop.Refactoring, not served): shows found references
namespace ICSharpCode.SharpDevelop.Refactoring
{
    public static class FindReferencesAndRenameHelper
    {
    }
}

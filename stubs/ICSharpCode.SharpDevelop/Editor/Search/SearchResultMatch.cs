// Stand-in of the IDE framework's search (ICSharpCode.SharpDevelop.Editor.Search, not served): a match in a file
namespace ICSharpCode.SharpDevelop.Editor.Search
{
    public class SearchResultMatch
    {
    }
}

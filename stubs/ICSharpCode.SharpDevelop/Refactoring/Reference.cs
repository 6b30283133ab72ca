// Stand-in of the IDE framework's refactoring (ICSharpCode.SharpDevelop.Refactoring, not served): a found reference to a member
namespace ICSharpCode.SharpDevelop.Refactoring
{
    public class Reference : ICSharpCode.SharpDevelop.Editor.Search.SearchResultMatch
    {
    }
}

// Stand-in of the IDE framework's build item (ICSharpCode.SharpDevelop, not served): a project item as written in the project file.
namespace ICSharpCode.SharpDevelop.Project
{
    public class BuildItem
    {
        public BuildItem(string unevaluatedInclude)
        {
            UnevaluatedInclude = unevaluatedInclude ?? string.Empty;
        }

        public string UnevaluatedInclude { get; }
    }
}

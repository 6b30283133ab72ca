// Stand-in of the IDE framework's solution item (ICSharpCode.SharpDevelop, not served): a file of the solution's
// "Solution Items" folder, its location relative to the solution.
namespace ICSharpCode.SharpDevelop.Project
{
    public class SolutionItem
    {
        public SolutionItem(string name, string location)
        {
            Name = name;
            Location = location;
        }

        public string Name { get; }

        public string Location { get; }
    }
}

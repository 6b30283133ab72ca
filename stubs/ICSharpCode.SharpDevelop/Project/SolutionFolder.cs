// Stand-in of the IDE framework's solution folder (ICSharpCode.SharpDevelop, not served): a folder of the solution tree
// that holds solution items (files); an item is added once per location.
using System;
using System.Linq;

namespace ICSharpCode.SharpDevelop.Project
{
    public abstract class SolutionFolder : AbstractSolutionFolder
    {
        public abstract ProjectSection SolutionItems { get; }

        public void AddItem(SolutionItem item)
        {
            if (!SolutionItems.Items.Any(i => string.Equals(i.Location, item.Location, StringComparison.OrdinalIgnoreCase)))
            {
                SolutionItems.Items.Add(item);
            }
        }
    }
}

// Stand-in of the IDE framework's solution project section (ICSharpCode.SharpDevelop, not served): the items of a
// .sln file's ProjectSection(SolutionItems) blocks ("location = location" lines).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ICSharpCode.SharpDevelop.Project
{
    public class ProjectSection
    {
        public ProjectSection(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public List<SolutionItem> Items { get; } = new List<SolutionItem>();

        public static ProjectSection ReadSolutionItems(string solutionFileName)
        {
            var section = new ProjectSection("SolutionItems");
            var inSection = false;
            foreach (var line in File.ReadAllLines(solutionFileName).Select(l => l.Trim()))
            {
                if (line.StartsWith("ProjectSection(SolutionItems)"))
                {
                    inSection = true;
                }
                else if (line.StartsWith("EndProjectSection"))
                {
                    inSection = false;
                }
                else if (inSection && line.Contains("="))
                {
                    // This stub reads only the text left of '=' and makes its file name the item's
                    // name, whereas the framework's reader keeps the key as the name and the value
                    // as the location.
                    var location = line.Substring(0, line.IndexOf('=')).Trim();
                    section.Items.Add(new SolutionItem(Path.GetFileName(location.Replace('\\', Path.DirectorySeparatorChar)), location));
                }
            }
            return section;
        }
    }
}

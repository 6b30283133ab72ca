/*
 * Plain data carriers that pair an Azure test case with a local test case through MapArguments,
 * plus read-only display strings built from their fields. Both types expose settable properties,
 * and their display properties are recomputed on every read, so they follow later edits.
 */
using System.Collections.Generic;

namespace Ranorex.Integrations.ADO.ViewModels
{
    public record MapArguments(TestCaseDto Azure, LocalCaseDto Local);

    public class TestCaseDto
    {
        public string Title { get; set; } = string.Empty;
        public string WorkItemType { get; set; } = string.Empty;
        public string TestSuite { get; set; } = string.Empty;
        public string TestPlan { get; set; } = string.Empty;
        /// <summary>
        /// Starts as an empty collection, and the constructor appends to it rather than replacing
        /// it.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> Labels { get; set; } = [];

        public TestCaseDto()
        {
        }

        public TestCaseDto(long id, string title, string type, string testSuite, string testPlan, IEnumerable<string> labels = null)
        {
            Id = id;
            Title = title;
            WorkItemType = type;
            TestSuite = testSuite;
            TestPlan = testPlan;

            // A null label sequence leaves Labels empty instead of failing in the loop.
            if (labels == null)
            {
                return;
            }

            foreach (var label in labels)
            {
                Labels.Add(label);
            }
        }

        public long Id { get; set; }

        /// <summary>
        /// For example, Id 42 and Title "Login" give "[42] Login".
        /// </summary>
        public string DisplayTitle => $"[{Id}] {Title}";

        /// <summary>
        /// Labels "ui" and "smoke" give "ui, smoke", and no labels give an empty string.
        /// </summary>
        public string LabelsDisplay => string.Join(", ", Labels) ?? "";

        /// <summary>
        /// Trim removes the trailing space left when there are no labels, so "[42] Login " becomes
        /// "[42] Login".
        /// </summary>
        public string FullDisplayText => (DisplayTitle + " " + LabelsDisplay).Trim();
    }

    public class LocalCaseDto
    {
        /// <summary>
        /// The optional parts default to empty strings, so the display strings never contain null
        /// text from those defaults.
        /// </summary>
        public LocalCaseDto(string id, string title, string sourceFolder = "", string solutionName = "", string relativePath = "")
        {
            Id = id;
            Title = title;
            SourceFolder = sourceFolder;
            SolutionName = solutionName;
            RelativePath = relativePath;
        }

        public string Id { get; set; }

        public string Title { get; set; }

        public string SourceFolder { get; set; }

        public string SolutionName { get; set; }

        public string RelativePath { get; set; }

        /// <summary>
        /// With the default empty SolutionName, Title "Login" shows as "Login []".
        /// </summary>
        public string DisplayTitle => Title + " [" + SolutionName + "]";

        public string FullDisplayText => Title + " | " + SourceFolder + " | " + SolutionName;
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;
using Newtonsoft.Json;

namespace Ranorex.Contracts.Integrations.Studio.Types
{
    /// <summary>
    /// Root of the studio tree; its children are projects only.
    /// </summary>
    internal sealed class RxSolution : RxBaseType
    {
        private List<RxProject> projects = new List<RxProject>();

        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <value>The file path.</value>
        [JsonIgnore]
        public AbsoluteFilePath FilePath { get; set; }

        /// <summary>
        /// Gets or sets the list of all projects in the solution that may contain test suites.
        /// </summary>
        /// <value>The rx projects.</value>
        public IEnumerable<RxProject> RxProjects
        {
            get { return projects; }
            // The setter copies the sequence into a new list.
            set { projects = new List<RxProject>(value); }
        }

        /// <summary>
        /// Evaluated anew on each enumeration, in project order.
        /// </summary>
        public IEnumerable<RxTestSuite> AllSuites => RxProjects.SelectMany(p => p.TestSuites);

        public override RxBaseType Clone()
        {
            // The project list is copied but the projects are shared. RemoveTestSuitesNotIn on a
            // clone therefore also changes the original's projects.
            var copy = new RxSolution
            {
                FilePath = FilePath,
                RxProjects = RxProjects,
            };
            return base.CloneBaseTypeFieldsTo(copy);
        }

        /// <summary>
        /// Removes all test suites from the solution which are not contained in the specified suites.
        /// </summary>
        /// <param name="suites">The test suites to keep.</param>
        public void RemoveTestSuitesNotIn(IEnumerable<RxTestSuite> suites)
        {
            // Ids are matched with SuperId equality. An empty input removes every suite.
            var suiteIds = suites.Select(s => s.StudioIdentifier).ToList();

            foreach (var project in projects)
            {
                project.RemoveAllSuites(s => !suiteIds.Contains(s.StudioIdentifier));
            }
        }

        /// <summary>
        /// Any child other than an RxProject throws InvalidCastException.
        /// </summary>
        protected override void AddChildImpl(RxBaseType child)
            => projects.Add((RxProject)child);

        protected override IEnumerable<RxBaseType> GetChildrenImpl()
            => projects;
    }
}

/*
 * Holds the links between studio items and TestRail items that a synchronization produced, and is
 * stored as JSON. The constructor sorts mixed SyncInfo objects into one private list per kind.
 * Json.NET writes and reads those lists under fixed keys, while the public views stay out of the
 * JSON. After items are created on either side, UpdateTestRailIds and UpdateRanorexIds rewrite
 * temporary ids in place on the shared objects. RecreateWithUpdatedFields builds a new instance
 * around the same infos with other field collections.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;

namespace Ranorex.Integrations.TestRail.Core.Synchronization.Metadata
{
    /// <summary>
    /// What the last synchronization linked: the TestRail project, the sync infos of each kind, the
    /// required custom fields and the imported case mappings. Stored as JSON by the sync data store.
    /// </summary>
    internal sealed class SyncData
    {
        /// <summary>
        /// Stands for "nothing stored"; compared by reference.
        /// </summary>
        public static readonly SyncData None = new SyncData();

        /// <summary>
        /// Stored under the singular key "Solution". Each key here must match the stored JSON,
        /// since a renamed key loads as an empty list without any error.
        /// </summary>
        [JsonProperty(PropertyName = "Solution")]
        private List<SolutionSyncInfo> solutions = new List<SolutionSyncInfo>();

        [JsonProperty(PropertyName = "Projects")]
        private List<ProjectSyncInfo> projects = new List<ProjectSyncInfo>();

        [JsonProperty(PropertyName = "TestSuites")]
        private List<TestSuiteSyncInfo> testSuites = new List<TestSuiteSyncInfo>();

        [JsonProperty(PropertyName = "Sections")]
        private List<SectionSyncInfo> sections = new List<SectionSyncInfo>();

        [JsonProperty(PropertyName = "Cases")]
        private List<CaseSyncInfo> cases = new List<CaseSyncInfo>();

        [JsonProperty(PropertyName = "Mappings")]
        private List<TestCaseSuiteMapping> testCaseToSuiteMappings = new List<TestCaseSuiteMapping>();

        /// <summary>
        /// Used by Json.NET when loading and for None; the lists and field collections start empty.
        /// </summary>
        public SyncData()
        {
        }

        public SyncData(
            IEnumerable<SyncInfo> syncInfos,
            TestRailProject testRailProject,
            FieldInfoCollection caseFields,
            FieldInfoCollection resultFields,
            IEnumerable<TestCaseSuiteMapping> testCaseToSuiteMappings)
        {
            // Sorts infos by runtime type, and an info of any other SyncInfo type is dropped
            // without notice.
            foreach (var info in syncInfos)
            {
                switch (info)
                {
                    case SolutionSyncInfo s: solutions.Add(s); break;
                    case ProjectSyncInfo p: projects.Add(p); break;
                    case TestSuiteSyncInfo t: testSuites.Add(t); break;
                    case SectionSyncInfo s: sections.Add(s); break;
                    case CaseSyncInfo c: cases.Add(c); break;
                }
            }
            TestRailProject = testRailProject;
            // Null field collections are replaced by empty ones, so this constructor never leaves
            // them null.
            CaseFields = caseFields ?? new FieldInfoCollection();
            ResultFields = resultFields ?? new FieldInfoCollection();
            if (testCaseToSuiteMappings != null)
            {
                this.testCaseToSuiteMappings.AddRange(testCaseToSuiteMappings);
            }
        }

        public TestRailProject TestRailProject { get; set; }

        public FieldInfoCollection CaseFields { get; set; } = new FieldInfoCollection();

        public FieldInfoCollection ResultFields { get; set; } = new FieldInfoCollection();

        public bool AutomaticSyncConfiguration { get; set; }

        /// <summary>
        /// Read-only views over the private lists; JsonIgnore keeps them from being written beside
        /// the fields.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<ProjectSyncInfo> Projects => projects;

        [JsonIgnore]
        public IEnumerable<TestSuiteSyncInfo> TestSuites => testSuites;

        [JsonIgnore]
        public IEnumerable<SectionSyncInfo> Sections => sections;

        [JsonIgnore]
        public IEnumerable<CaseSyncInfo> Cases => cases;

        [JsonIgnore]
        public IEnumerable<TestCaseSuiteMapping> TestCaseToSuiteMappings => testCaseToSuiteMappings;

        /// <summary>
        /// The order is solutions, projects, suites, sections, cases, and solutions are reachable
        /// only through this view.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<SyncInfo> All =>
            solutions.Cast<SyncInfo>().Concat(projects).Concat(testSuites).Concat(sections).Concat(cases);

        [JsonIgnore]
        public IEnumerable<RxTestSuite> RanorexSuites => testSuites.Where(ts => ts.Ranorex != null).Select(ts => ts.Ranorex);

        /// <summary>
        /// The copy shares the same info objects, project and mappings by reference.
        /// AutomaticSyncConfiguration is not passed on and starts false in it.
        /// </summary>
        public SyncData RecreateWithUpdatedFields(FieldInfoCollection caseFields, FieldInfoCollection resultFields)
        {
            return new SyncData(All, TestRailProject, caseFields, resultFields, TestCaseToSuiteMappings);
        }

        /// <summary>
        /// Replaces the temporary ids of newly created TestRail items (and their parents' ids) by the ids the server gave.
        /// </summary>
        public void UpdateTestRailIds(IReadOnlyDictionary<TestRailId, TestRailId> idMappings)
        {
            // Collects the TestRail side of every info plus the project, each once.
            var items = Distinct(All.Select(i => i.TestRail).Concat(new[] { TestRailProject }));
            foreach (var item in items)
            {
                // The parent id is read before the item's own id is replaced. Example: with a
                // mapping from temporary id a to server id 42, a section whose Id is a gets 42,
                // and a case whose ParentId is a gets ParentId 42.
                var parentId = item.ParentId;
                if (item.Id != null && idMappings.TryGetValue(item.Id, out var newId))
                {
                    item.Id = newId;
                }
                if (parentId != null && idMappings.TryGetValue(parentId, out var newParentId))
                {
                    item.ParentId = newParentId;
                }
            }
        }

        /// <summary>
        /// Replaces the temporary studio identifiers of newly created studio items by the ones the studio gave.
        /// </summary>
        public void UpdateRanorexIds(IReadOnlyDictionary<SuperId, SuperId> idMappings)
        {
            // The same pass for the studio side: each studio item is visited once, and both its
            // identifier and its parent identifier are looked up in the mapping.
            var items = Distinct(All.Select(i => i.Ranorex));
            foreach (var item in items)
            {
                var parentId = item.ParentIdentifier;
                if (idMappings.TryGetValue(item.StudioIdentifier, out var newId))
                {
                    item.StudioIdentifier = newId;
                }
                if (idMappings.TryGetValue(parentId, out var newParentId))
                {
                    item.ParentIdentifier = newParentId;
                }
            }
        }

        /// <summary>
        /// Each item once (by reference), so an id is replaced only once even where items are shared.
        /// </summary>
        private static List<T> Distinct<T>(IEnumerable<T> items) where T : class
        {
            var result = new List<T>();
            foreach (var item in items)
            {
                // Nulls are left out here. Because each check scans the whole result list, the
                // cost grows with the square of the item count.
                if (item != null && !result.Any(i => ReferenceEquals(i, item)))
                {
                    result.Add(item);
                }
            }
            return result;
        }
    }
}

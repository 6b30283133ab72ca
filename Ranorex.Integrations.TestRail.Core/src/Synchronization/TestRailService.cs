/*
 * Pushes TestRail changes to the server in list order and returns the server id that replaced each
 * created item's local id. Parent ids of new sections and cases are translated through the
 * mappings gathered so far, so a parent must come before its children in the list. Changes that
 * are neither creations nor case updates do nothing but advance the progress.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ranorex.Common.Extensions;
using Ranorex.Common.Threading;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;

namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
    /// <summary>
    /// Applies the TestRail changes of a synchronization on the server, parents before children, and
    /// tells which server id each newly created item got in place of its temporary one.
    /// </summary>
    internal sealed class TestRailService
    {
        private readonly ITestRailDataAccess dataAccess;

        public TestRailService(ITestRailDataAccess dataAccess)
        {
            this.dataAccess = dataAccess.CheckNotNull(nameof(dataAccess));
        }

        public async Task<IReadOnlyDictionary<TestRailId, TestRailId>> ApplyChanges(
            TestRailChangeCollection changes, TestRailProject project, IntervalProgress<string> progress)
        {
            var idMappings = new Dictionary<TestRailId, TestRailId>();
            // suite of every section created or found, by the section's server id
            var suiteOfSection = new Dictionary<TestRailId, TestRailSuite>();
            var currentProject = project;
            if (project != null)
            {
                // Seeds the table with the existing sections at any depth, so a new section under
                // an existing one can find its suite.
                foreach (var suite in project.TestSuites)
                {
                    foreach (var section in ((TreeOperationExtensions.IGetChildren<TestRailItem>)suite).TraverseBreadthFirst().OfType<TestRailSection>())
                    {
                        suiteOfSection[section.Id] = suite;
                    }
                }
            }

            // Null and unmapped ids pass through unchanged, so items already on the server keep
            // their ids.
            TestRailId Map(TestRailId id) => id != null && idMappings.TryGetValue(id, out var mapped) ? mapped : id;

            var all = changes.Changes.ToList();
            var done = 0;
            foreach (var change in all)
            {
                var item = change.Item;
                if (change.Operation == Change.ChangeType.Create)
                {
                    TestRailItem created = null;
                    switch (item)
                    {
                        case TestRailProject newProject:
                            var createdProject = await dataAccess.CreateTestRailProject(newProject);
                            createdProject.TemplateInfo = newProject.TemplateInfo;
                            // Suites, sections and cases created later in this run go under the
                            // newly created project.
                            currentProject = createdProject;
                            created = createdProject;
                            break;
                        case TestRailSuite newSuite:
                            created = await dataAccess.CreateTestRailSuite(currentProject, newSuite);
                            break;
                        case TestRailSection newSection:
                            var sectionToCreate = (TestRailSection)newSection.Clone();
                            // Only the clone sent to the server gets the mapped parent id;
                            // newSection is not assigned to.
                            sectionToCreate.ParentId = Map(newSection.ParentId);
                            // A suite id as parent stands for the suite itself. Otherwise the
                            // parent is a section, and the indexer throws KeyNotFoundException
                            // when that section was neither in the project nor created earlier in
                            // this run.
                            var suiteOfNew = sectionToCreate.ParentId is TestRailSuiteId suiteId
                                ? new TestRailSuite { Id = suiteId }
                                : suiteOfSection[sectionToCreate.ParentId];
                            created = await dataAccess.CreateTestRailSection(currentProject, suiteOfNew, sectionToCreate);
                            // Lets child sections created later in the run find their suite.
                            suiteOfSection[created.Id] = suiteOfNew;
                            break;
                        case TestRailCase newCase:
                            // The cast throws when the mapped parent id is not a section id.
                            var parentSection = new TestRailSection { Id = (TestRailSectionId)Map(newCase.ParentId) };
                            created = await dataAccess.CreateTestRailCase(currentProject, parentSection, newCase);
                            break;
                    }
                    if (created != null)
                    {
                        idMappings[item.Id] = created.Id;
                    }
                }
                else if (change.Operation == Change.ChangeType.Update && item is TestRailCase updatedCase)
                {
                    // Mapping the id lets a case created earlier in the same run be updated by its
                    // local id.
                    await dataAccess.UpdateTestRailCase((TestRailCaseId)Map(updatedCase.Id), updatedCase);
                }
                // Every change is counted, even one that did nothing; for example, the third of
                // four changes reports 0.75.
                progress?.Report(++done / (double)all.Count);
            }

            return idMappings;
        }
    }
}

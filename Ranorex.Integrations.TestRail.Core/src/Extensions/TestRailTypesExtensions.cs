/*
 * Maps REST API models (project, suite, section, case) onto the wrapper types used by
 * synchronization, filling missing ids with -1 and deriving each parent. Also filters a project's
 * suites against sync data and pairs custom fields with their effective default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;
using Ranorex.Integrations.TestRail.Core.Synchronization.Enums;
using Ranorex.Integrations.TestRail.Core.Synchronization.Metadata;

namespace Ranorex.Integrations.TestRail.Core.Extensions
{
    internal static class TestRailTypesExtensions
    {
        /// <summary>
        /// Lazy filter: a suite is kept when some sync-data entry has a non-null TestRail side with
        /// the same id. Entries with no TestRail side never match.
        /// </summary>
        public static IEnumerable<TestRailSuite> GetSuitesInSync(this TestRailProject project, SyncData syncData)
        {
            return project.TestSuites.Where(ts =>
                syncData
                    .TestSuites
                    .Any(tsi => tsi.TestRail != null && tsi.TestRail.Id == ts.Id));
        }

        public static TestRailProject ToTrWrapperType(this RestApi.Project project)
        {
            // A null Suite_mode becomes 0. Enum.Parse on the numeric string accepts any integer,
            // including values with no named member.
            return new TestRailProject
            {
                BaseUri = project.Url.ToBaseUri(),
                Name = project.Name,
                Id = new TestRailProjectId(project.Id.GetValueOrDefault(-1)),
                ProjectSuiteMode = (TestRailProjectSuiteMode)Enum.Parse(typeof(TestRailProjectSuiteMode), project.Suite_mode.GetValueOrDefault(0).ToString())
            };
        }
        public static TestRailSuite ToTrWrapperType(this RestApi.Suite suite)
        {
            return new TestRailSuite
            {
                Id = new TestRailSuiteId(suite.Id.GetValueOrDefault(-1)),
                Name = suite.Name,
                ParentId = new TestRailProjectId(suite.Project_id.GetValueOrDefault(-1))
            };
        }

        public static TestRailSection ToTrWrapperType(this RestApi.Section section)
        {
            // The parent is the section from Parent_id when TryToTestRailSectionId yields one,
            // otherwise the suite from Suite_id, so top-level sections hang off their suite.
            return new TestRailSection
            {
                Id = new TestRailSectionId(section.Id.GetValueOrDefault(-1)),
                Name = section.Name,
                ParentId = section
                    .Parent_id.TryToTestRailSectionId()
                    .ValueOrDefault(new TestRailSuiteId(section.Suite_id.GetValueOrDefault(-1)))
            };
        }

        public static TestRailCase ToTrWrapperType(this RestApi.Case testCase)
        {
            // IsAutomated holds only when Custom_automation_type is exactly 1; null counts as 0.
            // The parent is resolved as for sections: section first, then suite.
            return new TestRailCase
            {
                Id = new TestRailCaseId(testCase.Id.GetValueOrDefault(-1)),
                Name = testCase.Title,
                IsAutomated = testCase.Custom_automation_type.GetValueOrDefault(0) == 1,
                ParentId = testCase
                    .Section_id.TryToTestRailSectionId()
                    .ValueOrDefault(new TestRailSuiteId(testCase.Suite_id.GetValueOrDefault(-1)))
            };
        }

        public static FieldInfoCollection ToFieldInfoCollection(this IEnumerable<TestRailCustomField> fields, Opt<TestRailProject> project)
        {
            var fieldList = new FieldInfoCollection();

            foreach (var field in fields)
            {
                var val = field.DefaultValue;
                // A field's own Value overrides DefaultValue only when a project is given and
                // Value is non-null. Without a project, every entry keeps DefaultValue.
                if (project.HasValue)
                {
                    if (field.Value != null)
                    {
                       val = field.Value;
                    }
                }

                fieldList.Add(new FieldInfo
                {
                    Field = field,
                    Default = val
                });
            }

            return fieldList;
        }
    }
}

/*
 * Model of a TestRail project as written with Newtonsoft.Json. TestRailProject keeps its base URI
 * as a string field for JSON and exposes it as a Uri. It narrows the inherited Id to a project id
 * and converts to the native API Project or to a new Ranorex solution. Its suites form its
 * children in the item tree. TestRailTemplateInfo and TestRailProjectInfo are plain data holders.
 */
using Ranorex.Contracts.Integrations.Studio.Types;
using Ranorex.Integrations.TestRail.Core.Synchronization.Enums;
using System;
using System.Collections.Generic;

namespace Ranorex.Integrations.TestRail.Core.RestApi.Model
{
    internal class TestRailTemplateInfo
    {
        /// <summary>
        /// Both ids are -1 until a template and case type are assigned.
        /// </summary>
        public int TemplateId { get; set; } = -1;
        public int CaseTypeId { get; set; } = -1;
    }

    internal sealed class TestRailProject : TestRailItem
    {
        /// <summary>
        /// The URI goes into JSON as a string under "BaseUri"; the Uri-typed property below is
        /// ignored by the serializer and converts on each access.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "BaseUri", Order = 10)]
        private string baseUri;

        /// <summary>
        /// Needed at creation time but not persistent.
        /// Serializing as today because of compatibility.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectSuiteMode", Order = 11)]
        public TestRailProjectSuiteMode ProjectSuiteMode { get; set; }

        /// <summary>
        /// Needed at creation time but not persistent.
        /// Serializing as today because of compatibility.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectCustomizations", Order = 12)]
        public TestRailTemplateInfo TemplateInfo {get; set;}

        /// <summary>
        /// Suites are not serialized with the project; they are returned as its children by
        /// GetChildrenImpl.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public IEnumerable<TestRailSuite> TestSuites { get; set; } = new List<TestRailSuite>();

        /// <summary>
        /// Hides the base BaseUri; every get builds a new Uri from the stored string, so an invalid
        /// stored string throws UriFormatException on read.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public new System.Uri BaseUri
        {
            get
            {
                if (baseUri == null)
                {
                    return null;
                }

                return new Uri(baseUri);
            }
            set
            {
                // Assigning null clears the stored URI.
                baseUri = value?.ToString();
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public new TestRailProjectId Id
        {
            // Stores through the base Id and converts it on read with ToTestRailProjectId.
            get { return base.Id.ToTestRailProjectId(); }
            set { base.Id = value; }
        }

        /// <summary>
        /// Converts to native TestRail project item.
        /// Does not include test suites.
        /// </summary>
        public Project ToNativeTrProject()
        {
            // Only the name and the suite mode are sent; the suite mode enum is passed as its
            // integer value.
            return new Project()
            {
                Name = Name,
                Suite_mode = (int)ProjectSuiteMode
            };
        }

        public override RxBaseType ToNewRxItem()
        {
            // Each call generates a fresh studio identifier, so repeated calls yield distinct
            // solutions.
            return new RxSolution
            {
                Name = Name,
                StudioIdentifier = SuperId.NewId()
            };
        }

        public override TestRailItem Clone()
        {
            // The clone shares the same TestSuites sequence instance instead of copying the
            // suites.
            return new TestRailProject()
            {
                BaseUri = BaseUri,
                IsAutomated = IsAutomated,
                Id = Id,
                Name = Name,
                ParentId = ParentId,
                ProjectSuiteMode = ProjectSuiteMode,
                TestSuites = TestSuites
            };
        }

        protected override IEnumerable<TestRailItem> GetChildrenImpl()
        {
            return TestSuites;
        }
    }

    internal sealed class TestRailProjectInfo
    {
        public TestRailProjectId Id { get; set; }
        public string Name { get; set; }
        public System.Uri Uri { get; set; }
        public TestRailProjectSuiteMode ProjectType { get; set; }
    }
}

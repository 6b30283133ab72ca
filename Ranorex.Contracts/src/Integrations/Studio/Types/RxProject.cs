using System;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Newtonsoft.Json;

namespace Ranorex.Contracts.Integrations.Studio.Types
{
    /// <summary>
    /// Project node; its children are test suites only.
    /// </summary>
    internal sealed class RxProject : RxBaseType
    {
        /// <summary>
        /// Gets or sets the path to the output assembly.
        /// </summary>
        /// <value>The path to the output assembly.</value>
        [JsonIgnore]
        public FilePath OutputAssemblyFullPath { get; set; }

        /// <summary>
        /// Gets or sets the flag if project is startup project in solution
        /// </summary>
        [JsonIgnore]
        public bool IsStartup { get; set; }

        [JsonIgnore]
        public List<RxTestSuite> TestSuites { get; set; } = new List<RxTestSuite>();

        public override RxBaseType Clone()
        {
            // The suite list is copied but the suites are shared, so edits to a suite show in both
            // copies.
            var copy = new RxProject
            {
                IsStartup = IsStartup,
                OutputAssemblyFullPath = OutputAssemblyFullPath,
                TestSuites = new List<RxTestSuite>(TestSuites),
            };
            return base.CloneBaseTypeFieldsTo(copy);
        }

        public void RemoveAllSuites(Predicate<RxTestSuite> predicate)
        {
            // Removes from this project's own list in place.
            TestSuites.RemoveAll(predicate);
        }

        /// <summary>
        /// Any child other than an RxTestSuite throws InvalidCastException.
        /// </summary>
        protected override void AddChildImpl(RxBaseType child)
            => TestSuites.Add((RxTestSuite)child);

        protected override IEnumerable<RxBaseType> GetChildrenImpl()
            => TestSuites;
    }
}

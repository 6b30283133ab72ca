/*
 * Collects, for one test suite run, the distinct technology flavor names of the elements seen and
 * the names of the limitations hit, with a discarding variant for when no run is tracked.
 */
using System.Collections.Generic;

using Ranorex.Core;

namespace Ranorex.Core.Telemetry
{
    internal class RuntimeDataStore : ITestSuiteRuntimeDataStore
    {
        /// <summary>
        /// Hash sets, so repeated flavors or limitation names are kept once.
        /// </summary>
        public ICollection<string> UsedTechnologies { get; } = new HashSet<string>();

        public ICollection<string> OccuredLimitations { get; } = new HashSet<string>();

        public void Add(IList<Element> elements)
        {
            if (elements == null) { return; }
            foreach (var p in elements)
            {
                UsedTechnologies.Add(p.FlavorName);
            }
        }

        public void Add(TechnologyLimitation limitation)
        {
            if (limitation == null) { return; }
            OccuredLimitations.Add(limitation.Name);
        }
    }

    internal class NoRuntimeDataStore : ITestSuiteRuntimeDataStore
    {
        /// <summary>
        /// Each read returns a new empty list, so anything added to it is lost.
        /// </summary>
        public ICollection<string> UsedTechnologies => new List<string>();
        public ICollection<string> OccuredLimitations => new List<string>();

        public void Add(IList<Element> elements) { }
        public void Add(TechnologyLimitation limitation) { }
    }
}

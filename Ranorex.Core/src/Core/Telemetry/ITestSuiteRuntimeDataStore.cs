/*
 * Holds string collections of used technologies and occurred limitations, filled by adding element
 * lists or single technology limitations.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Core.Telemetry
{
  internal interface ITestSuiteRuntimeDataStore
  {
    ICollection<String> UsedTechnologies { get; }

    ICollection<String> OccuredLimitations { get; }

    void Add( IList<Element> elements );
    
    void Add( TechnologyLimitation limitation );
  }
}

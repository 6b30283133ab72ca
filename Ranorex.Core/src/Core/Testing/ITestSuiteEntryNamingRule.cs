/*
 * Checks a name against a sequence of test suite entries and builds a unique name from it; the
 * optional existing entry is the one being named, if any, and both methods are generic over that
 * entry's type.
 */
using System.Collections.Generic;
using Ranorex.Common.Extensions.EnumerableExtensions;
using Ranorex.Common.Types;

namespace Ranorex.Core.Testing
{
  internal interface ITestSuiteEntryNamingRule
  {
    bool IsNameUsed<TItemToBeName> ( string name, Opt<TItemToBeName> existing, IEnumerable<TestSuiteEntry> entries )
      where TItemToBeName : TestSuiteEntry;

    string MakeUniqueName<TItemToBeName> ( string name, Opt<TItemToBeName> existing, IEnumerable<TestSuiteEntry> entries )
      where TItemToBeName : TestSuiteEntry;
  }
}

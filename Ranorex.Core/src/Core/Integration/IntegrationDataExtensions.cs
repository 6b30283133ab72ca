/*
 * Maps Ranorex.Core test suites, test cases and smart folders to Studio integration types that
 * carry a name and a SuperId. An entry whose root is a test suite gets an id made from the suite's
 * root id and its own id. A test suite, or an entry with any other root, gets a root id built from
 * its own id alone.
 */
using Ranorex.Core.Testing;
using Types = Ranorex.Contracts.Integrations.Studio.Types;

namespace Ranorex.Core.Integration
{
  /// <summary>
  ///Extensions for getting Rx types from the Ranorex.Core model types.
  /// </summary>
  internal static class IntegrationDataExtensions
  {
    public static Types.SuperId GetSuperId(this TestSuiteEntry e)
    {
      var suite = e.Root as TestSuite;
      if (suite != null)
        return Types.SuperId.NewId(Types.SuperId.NewRootId(suite.Id), e.Id);

      return Types.SuperId.NewRootId(e.Id);
    }

    public static Types.RxTestCase ToRxTestCase(this TestCaseNode n)
    {
      return new Types.RxTestCase {
        Name = n.Name,
        StudioIdentifier = n.GetSuperId()
      };
    }

    public static Types.RxSmartFolder ToRxSmartFolder(this SmartFolderNode n)
    {
      return new Types.RxSmartFolder {
        Name = n.Name,
        StudioIdentifier = n.GetSuperId(),
      };
    }

    public static Types.RxTestSuite ToRxTestSuite(this TestSuite s)
    {
      return new Types.RxTestSuite {
        Name = s.Name,
        StudioIdentifier = GetTestSuiteId(s)
      };
    }

    private static Types.SuperId GetTestSuiteId(TestSuite suite)
    {
      return Types.SuperId.NewRootId(suite.Id);
    }
  }
}

namespace Ranorex.Core.Reporting
{
  /// <summary>Enumeration that describes a container in the report.</summary>
  public enum TestContainerActivityType
	{
		/// <summary>Activity represents a test case.</summary>
    TestCase = 1,
    /// <summary>Activity represents a smart folder.</summary>
    SmartFolder = 2
  }
}

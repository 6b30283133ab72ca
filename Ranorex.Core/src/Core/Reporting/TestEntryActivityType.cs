namespace Ranorex.Core.Reporting
{
  /// <summary>Describes the entry type where the activity belongs to.</summary>
  public enum TestEntryActivityType
	{
		/// <summary>Activity represents a test module or unit test.</summary>
		TestModule = 0,
		/// <summary>Activity represents a test case.</summary>
		TestCase = 1,
		/// <summary>Activity represents a smart folder.</summary>
		SmartFolder = 2
	}
}

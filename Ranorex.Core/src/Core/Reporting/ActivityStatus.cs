namespace Ranorex.Core.Reporting
{
  /// <summary>Enumeration that describes the current status of an activity.</summary>
  public enum ActivityStatus
	{
		/// <summary>Activity has finished with no error.</summary>
		Success = 0,
		/// <summary>Activity has finished with an error.</summary>
		Failed = 1,
		/// <summary>Activity has been ignored during running.</summary>
		Ignored = 2,
		/// <summary>Activity is running and no result has been set yet.</summary>
		Pending = 3
	}
}

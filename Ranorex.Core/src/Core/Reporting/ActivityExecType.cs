namespace Ranorex.Core.Reporting
{
  /// <summary>
  /// Configures if the activity is a parent node for a run iteration or parent for all data iterations
  /// </summary>
  public enum ActivityExecType
	{
		/// <summary>
		/// All run iteration activies will be stored under all data iteration activites
		/// ("RootActivity" is storing all data iteration)
		/// </summary>
		Execute = 0,
    /// <summary>
    /// All run iteration activies will be stored under <see cref="RunIterationActivity"/>.
    /// (That enables the possibility to combine data bound and run iterable test modules)
    /// </summary>
    RunIteration,
    /// <summary>
    /// All data iteration activities will be stored under <see cref="DataIterationActivity"/>.
    /// </summary>
    DataIteration
	}
}

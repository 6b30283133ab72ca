namespace Ranorex.Core.Reporting
{
  /// <summary>
  /// Configures if the data iteration is a parent node for a run iteration or parent for all data iterations
  /// </summary>
  public enum IterationExecType
	{
		/// <summary>
		/// All run iteration activies will be stored under the data iteration activity
		/// </summary>
		RunIteration = 1,
    /// <summary>
    /// All data iteration activities will be stored in all data iteration activites
    /// </summary>
    DataIteration
	}
}

namespace Ranorex.Core.Testing
{
	/// <summary>
	/// Indicates the type of data source.
	/// </summary>
	internal enum DataSourceType
	{
		/// <summary>
		/// Data source is connected through a data connector.
		/// </summary>
		Connector,
		/// <summary>
		/// Data source is a modules parameter.
		/// </summary>
		Parameter,
		/// <summary>
		/// Data source is a Group Variable
		/// </summary>
		GroupVariable,
		/// <summary>
		/// Data source is a constant value.
    /// Should never be used to declare a data source.
		/// </summary>
		ConstantValue,
		/// <summary>
		/// Data source is a reserved parameter (only its name must not be empty).
		/// </summary>
		Reserved
	}
}

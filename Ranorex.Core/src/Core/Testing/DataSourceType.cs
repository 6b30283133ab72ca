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
		Reserved,
		/// <summary>
		/// No data source: the binding view lists module variables only.
		/// </summary>
		None,
		/// <summary>
		/// Uniform data: the same value for all rows.
		/// </summary>
		Uniform,
		/// <summary>
		/// Test data of a data connector.
		/// </summary>
		TestData,
		/// <summary>
		/// Static data.
		/// </summary>
		StaticData,
		/// <summary>
		/// A path value.
		/// </summary>
		Path,
		/// <summary>
		/// The variables of a test case.
		/// </summary>
		TestVariable,
		/// <summary>
		/// The parameters of a test case.
		/// </summary>
		TestParameter,
		/// <summary>
		/// The variables of a module group.
		/// </summary>
		ModuleGroupVariable,
		/// <summary>
		/// The constants of a module group.
		/// </summary>
		ModuleGroupConstant
	}
}

using System.Collections.Generic;
using Ranorex.Core.Data;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
  internal interface IDataSourceDescriptor
	{
    /// <summary>
    /// Indicates whether the data source descriptor is inherited by a parent container or is "owned" by the current container.
    /// </summary>
    bool Inherited { get; }

		/// <summary>
		/// Id of the data source which is either directly a reference to the connector id or to ContainerName#ParameterName
		/// </summary>
    int Id { get; }

    /// <summary>
    /// Name of either connector or parameter
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// The full name of the data source (<container name>::<source name> or Connector::<source name>)
    /// </summary>
    string FullName { get; }

		/// <summary>
		/// The actual data value. Either as direct constant or a reference to the entry #0 of a connector
		/// If the datasource descriptor is within a module, the value should be left empty
		/// </summary>
		string Value { get; set;}
		
    /// <summary>
		/// List of available masks for data bound currently to this source
		/// </summary>
		string Mask { get; set; }

		/// <summary>
		/// Index of the bound datarow item
		/// </summary>
		int Index { get; set; }

    /// <summary>
    /// Defines the data source type: either connector or parameter. For data source providers
    /// which don't have a name nor a descriptor all of them will be name = Value = "[Data source name]"
    /// </summary>
		DataSourceType Type { get; }

    /// <summary>
    /// The actual binding information that defines the new data binding.
    /// </summary>
    IDataBindingInfo BindingInfo { get; }

    /// <summary>
    /// List of sinks currently bound to this source
    /// </summary>
    IList<IModuleVariableId> Sinks { get; }

    String SourceDisplayName { get; }
	}
}

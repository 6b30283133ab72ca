/*
 * Holds the lowercase XML attribute names shared by the test suite XML handling code, as
 * compile-time constants so that every lookup uses one spelling.
 */
using System;

namespace Ranorex.Libs.TestSuite
{
	/// <summary>
	/// Xml attribute names.
	/// </summary>
	internal static class XmlAttributeNames
	{
		internal const string Name = "name";
		internal const string Id = "id";
		internal const string Description = "description";
		internal const string DataSourceId = "datasourceid";
		internal const string VariableId = "variableid";
		internal const string Ref = "ref";
		internal const string VariableRef = "variableref";
		internal const string WarnUnboundVariables = "warnunboundvariables";
		internal const string ReportLevel = "reportlevel";
		internal const string DataSource = "datasource";
		internal const string Type = "type";
		internal const string WithHeaders = "withheaders";
		
		// DataRef
		internal const string IncludeFile = "includefile";
		/// <summary>
		/// The worksheet name and range attributes belong with IncludeFile under the DataRef
		/// grouping, not with the general attributes above.
		/// </summary>
		internal const string WorksheetName = "worksheetname";
		internal const string WorksheetRange = "worksheetrange";

		// Variable
		internal const string Default = "default";
	}
}

using System.Collections.Generic;

namespace Ranorex.Core.Reporting
{
  /// <summary>An extension of the IReportItem that provides internally used properties.</summary>
  internal interface IReportItemInternal : IReportItem
	{
		/// <summary>The report level of the report item.</summary>
		ReportLevel Level {get;}

		/// <summary>The message shown in the current report.</summary>
		string Message {get;}

    /// <summary>
    /// Returns the meta info of the report item, e.g. the recording file and line number. 
    /// Key is the column key, i.e. "file", "line".
    /// Value is the content of the row and column, according to the combination of row- and column-key.
    /// </summary>
    IDictionary<string, string> MetaInfos { get; }
	}
}

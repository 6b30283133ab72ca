using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Dex.Common.Dto {
	/// <summary>
	/// Result tree of a job; ResultUri names the published artifact of a node.
	/// </summary>
	public class ResultData {

		public OverallResult OverallResult { get; set; }

		public string ShortMessage { get; set; }

		public string DetailedMessage { get; set; }

		public string ResultUri { get; set; }

		public DateTimeOffset Date { get; set; }

		public List<ResultData> Results { get; set; } = new List<ResultData>();

		/// <summary>
		/// The artifact ids of the whole tree (none for no result); "multiple" only marks a parent and is no id.
		/// </summary>
		public static IEnumerable<string> GetAllResults(ResultData r) {
			if (r == null) {
				return Enumerable.Empty<string>();
			}
			var own = r.ResultUri == null || r.ResultUri == "multiple" ? Enumerable.Empty<string>() : new[] { r.ResultUri };
			return own.Concat(r.Results.SelectMany(GetAllResults)).ToList();
		}
	}
}

using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Dex.Common.Dto {
	/// <summary>
	/// Ids of several jobs, sent for one command on all of them.
	/// </summary>
	public class JobList {

		public int[] Ids { get; set; }

		public JobList(IEnumerable<int> ids) {
			Ids = ids.ToArray();
		}
	}
}

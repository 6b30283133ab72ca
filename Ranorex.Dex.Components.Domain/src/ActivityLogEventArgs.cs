using System;
using System.Collections.Generic;
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.Components.Domain
{
	/// <summary>
	/// New entries of a remote agent's activity log.
	/// </summary>
	public class ActivityLogEventArgs : EventArgs
	{
		public IEnumerable<IRemoteLogEntry> NewEntries { get; set; }
	}
}

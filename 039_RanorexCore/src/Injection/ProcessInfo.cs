using System.Collections.Generic;

namespace Ranorex.Core.Injection
{
	/// <summary>
	/// Injection state kept per process; <see cref="Data"/> is locked by its users.
	/// </summary>
	public sealed class ProcessInfo
	{
		internal ProcessInfo(int processId, string processName)
		{
			ProcessId = processId;
			ProcessName = processName;
		}

		public int ProcessId { get; }

		public string ProcessName { get; }

		public bool IsIgnored { get; set; }

		public Dictionary<string, object> Data { get; } = new Dictionary<string, object>();
	}
}

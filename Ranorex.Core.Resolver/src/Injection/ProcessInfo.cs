using System.Collections.Generic;
using System.Diagnostics;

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

		/// <summary>
		/// The path of the process's main module; null when the process is gone or cannot be read.
		/// </summary>
		public string GetExecutablePath()
		{
			try
			{
				using (var process = Process.GetProcessById(ProcessId))
				{
					return process.MainModule?.FileName;
				}
			}
			catch (System.Exception)
			{
				return null;
			}
		}
	}
}

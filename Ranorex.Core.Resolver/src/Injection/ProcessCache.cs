using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Ranorex.Core.Injection
{
	/// <summary>
	/// Process infos by process id, created on first request for a running process.
	/// </summary>
	internal sealed class ProcessCache
	{
		readonly Dictionary<int, ProcessInfo> infos = new Dictionary<int, ProcessInfo>();

		/// <summary>
		/// Returns null when no process with this id runs. An entry whose process has ended is
		/// replaced once the id is reused.
		/// </summary>
		internal ProcessInfo Get(int processId)
		{
			lock (infos)
			{
				string name;
				try
				{
					using (var process = Process.GetProcessById(processId))
						name = process.ProcessName;
				}
				catch (ArgumentException)
				{
					infos.Remove(processId);
					return null;
				}
				catch (InvalidOperationException)
				{
					infos.Remove(processId);
					return null;
				}

				ProcessInfo info;
				if (!infos.TryGetValue(processId, out info) || info.ProcessName != name)
				{
					info = new ProcessInfo(processId, name);
					infos[processId] = info;
				}
				return info;
			}
		}
	}
}

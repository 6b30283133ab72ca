/*
 * Finds the remote-debugging port of a CEF host. It reads the port from a target process's command
 * line through a WMI query, from the current process's own command line, or from the Windows TCP
 * table filtered by owning PID. It can also map a port back to the PIDs that hold it. When a
 * target has no listening port but its command line names one, it builds an explanatory result,
 * which reports a port that nobody holds or lists the processes that hold it.
 */
namespace Ranorex.Plugin.CefHost
{
	using System;
	using System.Diagnostics;
	using System.Management;
	using System.Linq;
	using System.Text.RegularExpressions;
	using NLog;
	using Ranorex.Core;
	using Ranorex.Libs.WinApi;

	using static Ranorex.Libs.WinApi.NativeUtilityMethods;

	/// <summary>
	/// Helper methods used to retrieve information about CEF host processes.
	/// </summary>
	internal sealed class CefHostUtil
	{
		/// <summary>
		/// The logger.
		/// </summary>
		private static readonly Logger log = LoggerFactory.Get();

		/// <summary>
		/// Reads the target's command line from Win32_Process through WMI. If no row comes back or
		/// CommandLine is null, the string stays empty, the regex fails and Unknown is returned.
		/// Only the first "--remote-debugging-port=" match counts, compared case-insensitively, and
		/// a hit yields a one-element array.
		/// </summary>
		internal static CefResult<int[]> TryGetDebuggerPortFromCommandLineForTargetProcess(int processId)
		{
			string commandLine = string.Empty;
			using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
							new ObjectQuery($"SELECT CommandLine FROM Win32_Process where ProcessId={processId}")))
			{
				ManagementObject process = searcher.Get().OfType<ManagementObject>().FirstOrDefault();
				commandLine = process?["CommandLine"]?.ToString() ?? string.Empty;
			}

			log.Debug("CEFHost: Get debugger port from target process cmd args: '" + commandLine + "'");

			Match match = Regex.Match(
					commandLine, @"--remote-debugging-port=(\d+)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

			int port = -1;
			// Groups.Count is 2 for this pattern even without a match, so the unmatched empty
			// group value is what makes TryParse fail. Digits too large for int fail too. For
			// example, "--remote-debugging-port=9222" gives [9222].
			if (match.Groups.Count == 2 && int.TryParse(match.Groups[1].Value, out port))
			{
				return CefResult.Ok(new[] { port });
			}

			return CefResult.Unknown<int[]>();
		}

		/// <summary>
		/// Same parsing as the target-process variant, applied to this process's own
		/// Environment.CommandLine.
		/// </summary>
		internal static CefResult<int[]> TryGetDebuggerPortFromCommandLine()
		{
			log.Debug("CEFHost: Get debugger port from cmd args: '" + Environment.CommandLine + "'");

			Match match = Regex.Match(
					Environment.CommandLine, @"--remote-debugging-port=(\d+)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

			int port = -1;
			if (match.Groups.Count == 2 && int.TryParse(match.Groups[1].Value, out port))
			{
				return CefResult.Ok(new[] { port });
			}

			return CefResult.Unknown<int[]>();
		}

		internal static CefResult<int[]> TryGetDebuggerPortFromTcpTable(int processId)
		{
			// Uses only listening rows, so established connections of the same PID do not count as
			// debugger ports.
			var query = GetExtendedTcpTable(true, TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_LISTENER);

			var result = CefResult.FromEnumerable(
					query
							.Where(t => t.owningPid == processId)
							.Select(r => (int)r.LocalPort));

			// On failure, the error is replaced only when the command line yields exactly one
			// configured port. Otherwise the original error result is returned unchanged.
			if (result.IsError)
			{
				// We could not find any listening tcp port for the target process.
				int? configuredPort = null;

				var res = CefHostUtil.TryGetDebuggerPortFromCommandLineForTargetProcess(processId);
				if (res.IsSuccess && res.Success.Length == 1)
				{
					configuredPort = res.Success[0];
				}

				if (configuredPort != null)
				{
					// We know that there should be a remote debugging port.
					result = GetPortNotAvailableReason(configuredPort.Value);
				}
			}

			return result;
		}

		internal static CefResult<int[]> FilterPortsForCurrentProcessOnly(int[] ports)
		{
			// Uses the full table, not just listeners, and keeps the requested ports whose rows
			// belong to the current process.
			var query = GetExtendedTcpTable(true, TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL);

			return CefResult.FromEnumerable(
					query
							.Where(t => ports.Contains(t.LocalPort) && t.owningPid == Process.GetCurrentProcess().Id)
							.Select(r => (int)r.LocalPort));
		}

		internal static CefResult<int[]> TryGetProcessIdFromTcpTable(int port)
		{
			// Returns one owning PID per matching row in any state, so the same PID can appear
			// several times.
			return CefResult.FromEnumerable(
					GetExtendedTcpTable(true, TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL)
							.Where(t => t.LocalPort == port)
							.Select(r => r.owningPid));
		}

		internal static bool IsValidDebuggerPort(int port)
		{
			// Accepts 1 through 65535, so port 0 is rejected.
			return 0 < port && port <= 0xffff;
		}

		private static string TryGetProcessNameById(int processId)
		{
			// The process may have exited or be inaccessible, and then the name is empty instead
			// of an exception.
			try
			{
				return Process.GetProcessById(processId).ProcessName;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		private static CefResult<int[]> GetPortNotAvailableReason(int configuredPort)
		{
			var res = TryGetProcessIdFromTcpTable(configuredPort);
			// PID 0 counts as no owner, so a table holding only PID 0 for the port is reported as
			// nobody listening.
			if (res.IsError || (res.Success.Length == 1 && res.Success[0] == 0))
			{
				// No process uses this port at all.
				return CefResult.Unknown<int[]>($"Application is not listening on expected port {configuredPort}.");
			}

			// Drops duplicates and PID 0 before formatting. For example, PIDs [4321, 4321, 0]
			// become one entry "name (PID:4321)", and several entries are joined with commas.
			var processNames = res.Success
					.Distinct()
					.Where(x => x != 0)
					.Select(x => $"{TryGetProcessNameById(x)} (PID:{x})");

			string processName = string.Join(",", processNames);

			return CefResult.Error<int[]>(
					CefErrorType.NotConnected,
					$"There is a process using the configured port {configuredPort}: {processName}");
		}
	}
}

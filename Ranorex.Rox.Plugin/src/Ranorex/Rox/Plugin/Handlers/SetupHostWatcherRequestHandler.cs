/*
 * Starts a background loop, once per server process, that checks every two seconds whether the
 * host process still exists and kills the current process once that check fails.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using OmniSharp.Mef;
using Ranorex.Rox.Shared.Protocol;

namespace Ranorex.Rox.Plugin.Handlers
{
	[OmniSharpHandler(RequestNames.SetupHostWatcher, "")]
	public class SetupHostWatcherRequestHandler : IRequestHandler<SetupHostWatcherRequestBody, SetupHostWatcherResponse>
	{
		static int pid = -1;
		static Task watcher = null;

		public SetupHostWatcherRequestHandler()
		{
		}

		public Task<SetupHostWatcherResponse> Handle(SetupHostWatcherRequestBody request)
		{
			// Only one watcher per process: watcher is static and never reset, so every later
			// request throws.
			if (watcher != null) {
				throw new InvalidOperationException($@"Watcher already running for pid '{pid}'.");
			}
			pid		= request.HostPid;
			watcher	= Task.Run(RunWatcher);
			return Task.FromResult (new SetupHostWatcherResponse($@"Started new watcher for pid '{pid}'."));
		}
		

		private void RunWatcher()
		{
			while(true)
			{
				try
				{
					// Process.GetProcessById throws when no process has that id, which sends
					// control to the catch.
					Process.GetProcessById(pid);
					Thread.Sleep(2000);
				}
				catch
				{
					Process.GetCurrentProcess().Kill();
				}
			}
		}
	}
}

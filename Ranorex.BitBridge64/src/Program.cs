/*
 * Starts a helper process that serves common-controls access and a control-proxy bridge over two
 * IPC channels whose names end in this process's bitness, then idles until it has gone unused long
 * enough. Main reads the optional lifetime in minutes, initializes the assembly loader and hands
 * over to Execute. Execute registers both channels, then polls
 * LocalCommonControls.Instance.LastAccessTime and ControlProxyBridgeHost.HasLiveBridgedProxies to
 * decide when to return.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Ranorex.Core.Resolver;
using Ranorex.Plugin;

namespace Ranorex.Tools
{
	static class Program
	{
		static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		static void Main(string[] args)
		{
			int lifetimeMinutes = 1;
			// TryParse sets lifetimeMinutes to 0 when it fails, so after the message box the
			// process still starts, with a lifetime of 0 minutes.
			if (args.Length != 0 && !(int.TryParse(args[0], out lifetimeMinutes)))
			{
				string argmissing =
					"Could not parse lifetime minutes argument.\r\n\r\n" +
					"Usage:\tRanorex.BitBridge32/64 [m]\r\n" +
					"[m]\tLifetime minutes, the time the bridge stays active\r\n" +
					"\tafter the last received request\r\n";
				System.Windows.Forms.MessageBox.Show(
					argmissing, "Failed to start BitBridge",
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Error);
			}

			AssemblyLoader.Initialize();
			Execute(lifetimeMinutes);
		}

		/// <summary>
		/// Because Execute is not inlined, its types are resolved when it is first compiled and
		/// called, which happens after AssemblyLoader.Initialize has run.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void Execute(int lifetimeMinutes)
		{
			TimeSpan lifetimeThreshold = new TimeSpan(0, lifetimeMinutes, 0);

			// Startup trace: bit-width, process id, lifetime and runtime version.
			string bit = IntPtr.Size == 4 ? "32" : "64";
			logger.Info($"BitBridge starting: bit={bit}, pid={Process.GetCurrentProcess().Id}, " +
			            $"lifetimeMinutes={lifetimeMinutes}, .NET={Environment.Version}");

			try
			{
				string channelName = "CommonControls_Bridge" + (IntPtr.Size == 4 ? "32" : "64");
				logger.Info("BitBridge registering channel '" + channelName + "'...");
				Ranorex.Core.Ipc.IpcRemotingService.Register<LocalCommonControls>(channelName);
				string bridgeChannel = "ControlProxyBridge_" + (IntPtr.Size == 4 ? "32" : "64");
				logger.Info("BitBridge registering control-proxy bridge channel '" + bridgeChannel + "'...");
				Ranorex.Core.Ipc.IpcRemotingService.Register<ControlProxyBridgeHost>(bridgeChannel);
				logger.Info("BitBridge registered bridge channel '" + bridgeChannel + "' successfully.");

				logger.Info("BitBridge registered channel '" + channelName + "' successfully; entering idle loop.");
			}
			catch(Exception exc)
			{
				// If either channel fails to register, Execute returns before the idle loop and
				// the process ends.
				logger.Error(exc, "BitBridge register IPC channel failed. Exiting.");
				return;
			}

			// Upper bound on idle time while proxies are still alive on the bridge.
			TimeSpan hardCap = new TimeSpan(0, Math.Max(lifetimeMinutes * 30, 30), 0);
			// With the default of 1 minute, the threshold is 1 minute and hardCap is 30 minutes.
			// The loop exits after 1 idle minute once no bridged proxy is alive, or after 30 idle
			// minutes in any case. A lifetime of 0 still gives a hardCap of 30 minutes.
			while(true)
			{
				// Idle since last direct call?
				TimeSpan idleSinceCall = System.DateTime.Now - LocalCommonControls.Instance.LastAccessTime;

				// Exiting needs the idle threshold in every case. If no LocalCommonControls exists
				// yet, Instance creates one, and that sets LastAccessTime to now.
				bool shouldExit =
					(idleSinceCall >= lifetimeThreshold)              // idle deadline
					&&
					(idleSinceCall >= hardCap ||                       // upper bound
					 !ControlProxyBridgeHost.HasLiveBridgedProxies);   // or no proxy still needs us

				if(shouldExit)
					break;

				// The process sleeps about 1.8 seconds between checks, so it can exit up to that
				// long after a deadline passes.
				Thread.Sleep(1791); // keep the bridge in the idle loop
			}
			logger.Info($"BitBridge idle timeout ({lifetimeMinutes}min) reached (hardCap {hardCap.TotalMinutes}min); exiting.");
		}
	}
}

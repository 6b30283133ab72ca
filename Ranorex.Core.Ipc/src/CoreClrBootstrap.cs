using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Ranorex.Core.Contracts;

namespace Ranorex.Core.Ipc
{
	/// <summary>
	/// Component responsible for initializing the communication infrastructure when was injected into a target process (.net4.5 or dotnetcore)
	/// </summary>
	public static class CoreClrBootstrap
	{
		/// <summary>
		/// Initializes the communication infrastructure (called by self-hosted dotnetcore injected process)
		/// </summary>
		/// <param name="arguments">the parameter list for the initialization</param>
		public static int CoreClrEntryPoint(string arguments)
		{
			var args = arguments.Split(';');
			var argRemoteProcIdString = args.ElementAt(args.Length - 3);
			var argUseMessagePackString = args[args.Length - 2];
			var argEnableTracingString = args.Last();
			if (!int.TryParse(argRemoteProcIdString, out var argRemoteProcId))
			{
				Trace.WriteLine("CoreClrEntryPoint: Could not parse remote proc id");
				return -1;
			}

			bool useMessagePack = argUseMessagePackString != "false";
			bool enableTracing = argEnableTracingString != "false";
			Trace.WriteLine("CoreClrEntryPoint executed");
			if (ServerStateHandler.IsAlive(argRemoteProcId))
			{
				return 0;
			}

			KnownTypesResolver.RegisterTypes(typeof(CoreClrBootstrap).Assembly);
			KnownTypesResolver.RegisterTypes(typeof(Res<>).Assembly);
			var connectionThread = new Thread(() => ServerStateHandler.Register(argRemoteProcId, RemoteServer.Connect(Process.GetCurrentProcess().Id, new CommunicationProvider(), useMessagePack, enableTracing))) { IsBackground = true };
			connectionThread.Start();
			return 0;
		}
	}
}

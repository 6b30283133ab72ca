/*
 * Shares one code-intelligence server process, started for the currently open solution, and
 * replaces that server when the open solution changes. Closing a solution stops the server.
 * GetServer and StopServer lock the same object, so concurrent callers get one server.
 */
using System;
using System.IO;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Rox.Client;

namespace Ranorex.Sharpdevelop
{
	/// <summary>
	/// Starts the code-intelligence server (with the repository plug-in) for the open solution,
	/// once per solution; the server of a closed solution is stopped.
	/// </summary>
	public sealed class RoxServerFactory : IRoxServerFactory
	{
		public const string ServerFileName = "OmniSharp.Host.exe";
		public const string PluginFileName = "Ranorex.Rox.Plugin.dll";

		public static readonly RoxServerFactory Instance = new RoxServerFactory();

		private readonly object sync = new object();
		private IOmniServer server;
		private string serverSolution;

		private RoxServerFactory()
		{
			ProjectService.SolutionClosed += delegate { StopServer(); };
		}

		public IOmniServer GetServer()
		{
			var solution = ProjectService.OpenSolution;
			if (solution == null)
				throw new InvalidOperationException("No solution is open.");

			lock (sync)
			{
				// A different solution file name causes a restart; for example, after switching
				// from A.sln to B.sln, the server for A is stopped before one for B starts.
				if (server == null || !FileUtility.IsEqualFileName(serverSolution, solution.FileName))
				{
					StopServer();
					// The server executable and the plug-in are expected in the folder of this
					// assembly.
					var binPath = Path.GetDirectoryName(typeof(RoxServerFactory).Assembly.Location);
					server = new CrashHandlingOmniServer(new OmniServer(Path.Combine(binPath, ServerFileName),
						"--plugin \"" + Path.Combine(binPath, PluginFileName) + "\""));
					server.Start(solution.FileName);
					serverSolution = solution.FileName;
				}
				return server;
			}
		}

		private void StopServer()
		{
			lock (sync)
			{
				if (server != null)
				{
					try
					{
						server.Stop();
					}
					catch (Exception ex)
					{
						LoggingService.Warn("Could not stop the code-intelligence server.", ex);
					}
					// The fields are cleared even when Stop throws, so the next GetServer starts a
					// new server.
					server = null;
					serverSolution = null;
				}
			}
		}
	}
}

/*
 * Base for the plugin's request handlers: it holds the OmniSharp workspace and the project systems
 * and lets a handler wait until both are ready before it analyses code.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OmniSharp;
using OmniSharp.Models;
using OmniSharp.Models.UpdateBuffer;
using OmniSharp.Services;
using Ranorex.Rox.Plugin.Roslyn;
using Ranorex.Rox.Shared.Protocol;

namespace Ranorex.Rox.Plugin.Handlers
{
	public abstract class RequestHandler
	{
		protected readonly OmniSharpWorkspace omniWorkspace;
		readonly System.Collections.Generic.IEnumerable<IProjectSystem> projSystems;

		protected RequestHandler (OmniSharpWorkspace omniWorkspace, System.Collections.Generic.IEnumerable<IProjectSystem> projSystems)
		{
			this.omniWorkspace = omniWorkspace;
			this.projSystems = projSystems;
		}
		
		protected async Task WaitUntilWorkspaceIsFullyInitialized ()
		{
			// Polls every 100 ms with no timeout, so a workspace that never initializes keeps the
			// request pending.
			while (!omniWorkspace.Initialized) { // Wait until embedded workspace is initialized
				await Task.Delay (TimeSpan.FromMilliseconds (100));
			}

			foreach (var p in projSystems)
			{
				// Project systems that are not yet initialized are skipped rather than awaited.
				if (p.Initialized)
				{ // Wait until initial document analysis is finished
					await p.WaitForIdleAsync();
				}
			}
		}
	}
}

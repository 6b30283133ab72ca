/*
 * Defines the contract a client fetches over IPC to obtain a ResolveComReference task from another
 * process, then disposes when finished.
 */
namespace Ranorex.MSBuildTasks
{
	using Microsoft.Build.Tasks;
	using Ranorex.Core;
	using System;

	interface IRxResolveComRefsService : IpcRemotingService.IPingable, IDisposable
	{ 
		ResolveComReference GetResolveComReferenceTack();
	}
}

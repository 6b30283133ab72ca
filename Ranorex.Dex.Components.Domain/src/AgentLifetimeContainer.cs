/*
 * Ties an agent to resources whose lifetime should end with it; Dispose disposes every attached
 * resource.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common;

namespace Ranorex.Dex.Components.Domain
{
	public class AgentLifetimeContainer : IDisposable
	{
		public readonly IAgent Agent;

		readonly List<IDisposable> attachedResources = new List<IDisposable>();

		public AgentLifetimeContainer(IAgent agent)
		{
			Agent = agent;
		}

		public void AttachToLifetime(IDisposable disposable)
		{
			attachedResources.Add(disposable);
		}

		#region IDisposable Support

		public void Dispose()
		{
			// Resources are disposed in the order they were attached, and an exception from one
			// leaves the later ones undisposed.
			foreach (var r in attachedResources) {
				r.Dispose();
			}
		}

		#endregion IDisposable Support
	}
}

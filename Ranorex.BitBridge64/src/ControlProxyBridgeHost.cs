using System;
using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Hosts the control proxies that engines of the other bitness reach through the bridge.
	/// The bridge stays up while one of them is alive.
	/// </summary>
	public class ControlProxyBridgeHost : MarshalByRefObject, IpcRemotingService.IPingable
	{
		static readonly List<WeakReference> bridgedProxies = new List<WeakReference>();

		public static bool HasLiveBridgedProxies
		{
			get
			{
				lock (bridgedProxies)
				{
					bridgedProxies.RemoveAll(proxy => !proxy.IsAlive);
					return bridgedProxies.Count != 0;
				}
			}
		}

		public void Ping()
		{
			LocalCommonControls.Instance.Ping();
		}
	}
}

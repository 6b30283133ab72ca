using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace Ranorex.Core.Injection
{
	/// <summary>
	/// Wraps a MarshalByRefObject instance that is exposed for remoting
	/// under a given name.
	/// </summary>
	internal sealed class RemotingScope : MarshalByRefObject
	{
		private readonly ObjRef proxy;

		/// <summary>
		/// Constructs a RemotingScope object holding the <c>ObjRef</c> proxy
		/// returned by the <c>Marshal</c> method for the <paramref name="instanceName"/> parameter.
		/// </summary>
		/// <param name="channelScope">the active channel the instance is exposed on</param>
		/// <param name="instance">The instance that is exposed for remoting</param>
		/// <param name="instanceName">the name the <paramref name="instance"/> is exposed as</param>
		/// <exception cref="InvalidOperationException">the channel is null</exception>
		/// <exception cref="ArgumentNullException">the server object is null</exception>
		/// <exception cref="ArgumentException">the specified name is null or empty, or it is not unique to this process</exception>
		/// <exception cref="RemotingException">the specified object is already marshaled and the uri is not specified</exception>
		internal RemotingScope(RemotingChannel channelScope, MarshalByRefObject instance, string instanceName)
		{
			if (channelScope == null)
				throw new InvalidOperationException("RemotingScope requires an active channel.");

			if (instance == null)
				throw new ArgumentNullException("instance");
			if (string.IsNullOrEmpty(instanceName))
				throw new ArgumentException("invalid instanceName", "instanceName");
			proxy = RemotingServices.Marshal(instance, instanceName);
		}
	}
}

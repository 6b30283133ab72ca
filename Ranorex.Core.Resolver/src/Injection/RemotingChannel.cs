using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters;

namespace Ranorex.Core.Injection
{
	/// <summary>
	/// Object that holds an IPC channel. The channel is looked up by
	/// name and registered when it does not exist yet.
	/// </summary>
	internal sealed class RemotingChannel : MarshalByRefObject
	{
		readonly IChannel channel;

		/// <summary>
		/// Constructs a RemotingChannel object using the IPC protocol
		/// with a newly generated channel name.
		/// </summary>
		public RemotingChannel()
		{
			channel = GetOrRegisterChannel(Guid.NewGuid().ToString());
		}

		/// <summary>
		/// Constructs a RemotingChannel object using the IPC protocol.
		/// 
		/// Channel is registered when it does not exist yet.
		/// </summary>
		/// <param name="name">the name of the IPC channel</param>
		internal RemotingChannel(string name)
		{
			channel = GetOrRegisterChannel(name);
		}

		
		/// <summary>
		/// Returns the registered channel with the given name, or
		/// registers a new IPC channel with that name.
		/// </summary>
		/// <param name="name">name of the channel</param>
		private static IChannel GetOrRegisterChannel(string name)
		{
			IChannel channel = ChannelServices.GetChannel(name);
			if (channel == null)
			{
				var identity =
					(NTAccount)WindowsIdentity.GetCurrent().User.Translate(typeof(NTAccount));

				var properties = new Dictionary<string, object>
				{
					{ "exclusiveAddressUse", "false" },
					{ "name", name },
					{ "typeFilterLevel", TypeFilterLevel.Full.ToString() },
					{ "portName", name },
					{ "retryCount", 3 },
					{ "authorizedGroup", identity.Value },
					{ "timeout", 5000 },
					{ "connectionTimeout", 15000 }
				};

				var clientSinkProvider = new BinaryClientFormatterSinkProvider(properties, null);
				var serverSinkProvider = new BinaryServerFormatterSinkProvider(properties, null);
                serverSinkProvider.TypeFilterLevel = TypeFilterLevel.Full;

				// Register a new channel
				channel = new IpcChannel(properties, clientSinkProvider, serverSinkProvider);
				ChannelServices.RegisterChannel(channel, false);
			}
			return channel;
		}
	}
}

using System;
using System.IO.Pipes;
using StreamJsonRpc;

namespace Ranorex.Core.Ipc
{
	/// <summary>
	/// Client end of the named-pipe channel to a target process; hands out proxies of the objects served there.
	/// </summary>
	/// <typeparam name="T">The interface of the communication provider of the target process</typeparam>
	public sealed class RemoteClient<T> : IDisposable where T : class
	{
		private readonly int processId;
		private readonly bool useMessagePack;
		private readonly bool enableTracing;
		private readonly object connectLock = new object();
		private NamedPipeClientStream pipe;
		private JsonRpc rpc;
		private T provider;

		public RemoteClient(int processId, bool useMessagePack, bool enableTracing)
		{
			this.processId = processId;
			this.useMessagePack = useMessagePack;
			this.enableTracing = enableTracing;
		}

		/// <summary>
		/// Connects to the target process (once) and returns the proxy of its communication provider.
		/// </summary>
		public T Connect()
		{
			lock (connectLock)
			{
				if (provider == null)
				{
					pipe = new NamedPipeClientStream(".", ChannelSettings.GetChannelName(processId), PipeDirection.InOut, PipeOptions.Asynchronous);
					pipe.Connect(ChannelSettings.TimeoutInMilliseconds);
					rpc = RemoteServer.CreateRpc(pipe, useMessagePack, enableTracing);
					provider = rpc.Attach<T>();
					rpc.StartListening();
				}
				return provider;
			}
		}

		/// <summary>
		/// Returns a proxy of the object of interface <typeparamref name="TProxy"/> served by the target process.
		/// </summary>
		public TProxy CreateInstanceAndUnwrap<TProxy>() where TProxy : class
		{
			Connect();
			return rpc.Attach<TProxy>();
		}

		public void Dispose()
		{
			lock (connectLock)
			{
				rpc?.Dispose();
				pipe?.Dispose();
				rpc = null;
				pipe = null;
				provider = null;
			}
		}
	}
}

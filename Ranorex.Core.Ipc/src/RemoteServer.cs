using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using StreamJsonRpc;

namespace Ranorex.Core.Ipc
{
	/// <summary>
	/// Server end of the named-pipe channel in the target process: serves the attached objects to one client.
	/// </summary>
	public sealed class RemoteServer : IDisposable
	{
		private readonly NamedPipeServerStream pipe;
		private readonly JsonRpc rpc;

		private RemoteServer(NamedPipeServerStream pipe, JsonRpc rpc)
		{
			this.pipe = pipe;
			this.rpc = rpc;
		}

		/// <summary>
		/// True until the client disconnects or the server is disposed.
		/// </summary>
		public bool IsConnected
		{
			get { return !rpc.Completion.IsCompleted; }
		}

		/// <summary>
		/// Opens the channel of the given (own) process id, waits for a client and serves the target to it.
		/// </summary>
		public static RemoteServer Connect(int processId, object target, bool useMessagePack, bool enableTracing)
		{
			var pipe = new NamedPipeServerStream(ChannelSettings.GetChannelName(processId), PipeDirection.InOut,
				NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
			pipe.WaitForConnection();

			var rpc = CreateRpc(pipe, useMessagePack, enableTracing);
			rpc.AllowModificationWhileListening = true;
			rpc.AddLocalRpcTarget(target);
			rpc.StartListening();
			return new RemoteServer(pipe, rpc);
		}

		/// <summary>
		/// Makes the methods of the instance callable by the client.
		/// </summary>
		public void Attach(object instance)
		{
			rpc.AddLocalRpcTarget(instance);
		}

		public void Dispose()
		{
			rpc.Dispose();
			pipe.Dispose();
		}

		internal static JsonRpc CreateRpc(Stream stream, bool useMessagePack, bool enableTracing)
		{
			var formatter = FormatterFactory.GetFormatter(useMessagePack);
			IJsonRpcMessageHandler handler = useMessagePack
				? new LengthHeaderMessageHandler(stream, stream, formatter)
				: new HeaderDelimitedMessageHandler(stream, stream, (IJsonRpcMessageTextFormatter)formatter);
			var rpc = new JsonRpc(handler);
			rpc.TraceSource.Switch.Level = enableTracing ? SourceLevels.Verbose : SourceLevels.Warning;
			return rpc;
		}
	}
}

/*
 * Sends and receives encoded text over a TCP connection to a host and port. Connect opens the
 * socket, starts a background thread that raises DataReceivedEvent for each chunk read, and starts
 * a timer that sends a ping message every 5 seconds. All changes to the client happen under one
 * lock. The first send or receive failure closes the client, sets it to null and raises
 * FailureEvent. Later failures find no client and raise nothing, so each connection reports at
 * most one failure.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Timers;
using NLog;
using static Ranorex.Core.BaseServices;
using Ranorex.Libs;
using ITimer = Ranorex.Libs.ITimer;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
	internal class TcpNetworkChannel : INetworkChannel
	{
		public static readonly Encoding DefaultEncoding = Encoding.UTF8;
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// 2 * 128 * 1000 = 256000 bytes, used for the receive array and for the socket's send and
		/// receive buffer sizes.
		/// </summary>
		private const int BufferSize = (2 * 128 * 1000);
		private const int HeartbeatInterval = 5000;
		private const string HeartBeatMessage = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><methodCall><methodName>Ping</methodName><params></params></methodCall>";

		protected TcpClient client;

		public event EventHandler<FailureEventArgs> FailureEvent = (_, _) => { };
		public event EventHandler<NetworkChannelDataReceivedEventArgs> DataReceivedEvent = (_, _) => { };

		private readonly object tcpClientLockObject = new object();
		private readonly ITimer heartBeatTimer = Time.CreateTimer(TimeSpan.FromMilliseconds(HeartbeatInterval));
		private readonly Encoding encoding;
		private readonly string host;
		private readonly int port;
		private readonly byte[] receiveBuffer = new byte[BufferSize];

		public TcpNetworkChannel(string host, int port, Encoding encoding)
		{
			this.host = host;
			this.port = port;
			this.encoding = encoding;

			heartBeatTimer.Elapsed += OnHeartBeatTimerElapsed;
		}

		public bool IsDisposed { get; private set; }

		// read only attribute to reflect client connect status.
		public bool IsConnected => client != null;

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public void Send(string data)
		{
			if (!TrySendInternal(data))
			{
				// This throws both when no client is connected and when a write failed. In the
				// second case FailureEvent has already been raised.
				throw new InvalidOperationException(MobileResources.ErrorTcpIpChannelSendingData);
			}
		}

		~TcpNetworkChannel()
		{
			Dispose(false);
		}

		public void Connect(TimeSpan connectTimeout)
		{
			ConnectInternal(connectTimeout);
		}

		protected virtual void Dispose(bool disposing)
		{
			try
			{
				// If Close throws, the finally block still clears the client, marks the channel
				// disposed and repeats the timer unsubscription.
				client?.Close();
				heartBeatTimer.Elapsed -= OnHeartBeatTimerElapsed;
			}
			finally
			{
				client = null;
				IsDisposed = true;
				heartBeatTimer.Elapsed -= OnHeartBeatTimerElapsed;
			}
		}

		protected bool TrySendInternal(string data)
		{
			try
			{
				logger.Trace(">>> {0}", data);
				var bytes = encoding.GetBytes(data);

				lock (tcpClientLockObject)
				{
					// The connected check and the write happen under the same lock as cleanup, so
					// the client cannot become null between the check and the write.
					if (IsConnected)
					{
						client.GetStream().Write(bytes, 0, bytes.Length);
						client.GetStream().Flush();
					}
					else
					{
						return false;
					}
				}
				return true;
			}
			catch (ThreadAbortException)
			{
				return false;
			}
			catch (Exception ex)
			{
				FireChannelFailure(ex.Message, ex);
				return false;
			}
		}

		protected void FireChannelFailure(string message, Exception exc)
		{
			lock (tcpClientLockObject)
			{
				// Only the first caller that finds a client closes it and raises the event. The
				// receive thread, the heartbeat and senders can all fail at about the same time,
				// and this check keeps them from raising the event more than once.
				if (IsConnected)
				{
					TryCleanupClient();

					//Inform about failure
					var failureEventArgs = new FailureEventArgs(message, exc);
					FailureEvent(this, failureEventArgs);
				}
			}
		}

		private void ConnectInternal(TimeSpan connectTimeout)
		{
			logger.Debug("[ConnectInternal] Trying to connect to port: " + port + "with timeout: " + connectTimeout);
			lock (tcpClientLockObject)
			{
				// When the host is an IPv4 literal, the client is created for IPv4 explicitly.
				// Host names and other addresses use the default constructor.
				client = IPAddress.TryParse(host, out var ip) && ip.AddressFamily == AddressFamily.InterNetwork ? new TcpClient(AddressFamily.InterNetwork) : new TcpClient();
				client.ReceiveBufferSize = BufferSize;
				client.SendBufferSize = BufferSize;
				client.Connect(host, port);
			}
			// The receive thread and heartbeat start only after Connect returns, and both run
			// outside the lock.
			StartReceivingDataThread();
			heartBeatTimer.Start();
		}

		private void StartReceivingDataThread()
		{
			var receivingDataThread = new Thread(ReadData) { IsBackground = true, Name = "TcpChannel Receive Data" };
			receivingDataThread.Start();
		}

		private void ReadData()
		{
			try
			{
				// The loop runs until a failure sets client to null. When the peer closes the
				// connection, the read returns 0 and FireChannelFailure clears the client. The
				// continue then re-checks the condition, which ends the loop.
				while (client != null)
				{
					int count = client.GetStream().Read(receiveBuffer, 0, receiveBuffer.Length);
					if (count <= 0)
					{
						logger.Info("Remote peer closed the connection, port: " + port);
						FireChannelFailure(MobileResources.MsgRemotePeerHasClosedConnection, null);
						continue;
					}

					// Each read is decoded on its own, so a message or a multi-byte character
					// split across two reads reaches handlers in two separate events.
					var data = encoding.GetString(receiveBuffer, 0, count);
					logger.Trace("<<<R<<<: {0}", data);
					FireDataReceivedEvent(data);
				}
			}
			catch (Exception exc)
			{
				FireChannelFailure(MobileResources.ExcChannelFailedDuringReceive, exc);
			}
		}

		private void FireDataReceivedEvent(string data)
		{
			DataReceivedEvent(this, new NetworkChannelDataReceivedEventArgs(data));
		}

		private void Heartbeat()
		{
			// Once a failure has cleared the client, the timer keeps firing but sends nothing
			// until a new Connect assigns a client.
			if (client != null && IsConnected)
			{
				try
				{
					TrySendInternal(HeartBeatMessage);
				}
				catch (Exception e)
				{
					FireChannelFailure(MobileResources.MsgRemotePeerHasClosedConnection, e);
				}
			}
		}

		private void OnHeartBeatTimerElapsed(object sender, ElapsedEventArgs e)
		{
			Heartbeat();
		}

		/// <summary>
		/// This is called while FireChannelFailure already holds the lock. That is allowed because
		/// Monitor locks can be entered again by the thread that holds them.
		/// </summary>
		private void TryCleanupClient()
		{
			lock (tcpClientLockObject)
			{
				try
				{
					client?.Close();
				}
				catch (Exception ex)
				{
					logger.Warn("Failed to cleanup TcpNetworkChannel: " + ex);
				}
				finally
				{
					client = null;
				}
			}
		}
	}
}

/*
 * Sends function-call strings to an AIR application over a loopback TCP connection on a fixed port
 * and returns its reply. CreateStream keeps one connected TcpClient in static fields, tied to the
 * last target process id, and returns its stream for an AirInvoker to wrap. A single static lock
 * serializes stream creation and every exchange across all instances, and socket or I/O failures
 * in CallFunction clear the cached client so the next CreateStream reconnects.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Ranorex.Plugin
{
	public class AirInvoker : IFlashInvoker
	{
		private const int AirPort = 61111;
		private readonly NetworkStream stream;
		private static readonly object commLock = new object();
		private static TcpClient _cachedTcpClient = null;
		private static int _lastAirPid = -1;
		
		public AirInvoker(NetworkStream stream)
		{
			this.stream = stream;
			// A read that blocks for more than 50 seconds throws an IOException, which
			// CallFunction answers by dropping the cached client.
			stream.ReadTimeout = 50000;
		}

		/// <summary>
		/// Check if there is an active Air Bridge connection.
		/// </summary>
		public static bool IsAirListening() 
		{	 
			try 
			{
				TcpListener newConnection = new TcpListener(IPAddress.Loopback, AirPort);
				newConnection.ExclusiveAddressUse = true;
				// Binding the port exclusively fails when another socket already holds it, and any
				// such exception is taken to mean the AIR side is listening; a successful bind
				// means nobody is, so the port is released at once.
				newConnection.Start(0);
				newConnection.Stop();
				return false;
			} 
			catch (Exception) 
			{
				return true;
			}
		}
		
		/// <summary>
		/// Create a stream for communication with the Air application.
		/// </summary>
		public static NetworkStream CreateStream(int targetPid)
		{
			lock(commLock)
			{
				// A different process id discards the cached client, so a connection made for
				// another application is not reused.
				if (targetPid != _lastAirPid) {
					_cachedTcpClient = null;
				}
				
				TcpClient client;
				
				if (_cachedTcpClient != null) {
					if (_cachedTcpClient.Connected) {
						return _cachedTcpClient.GetStream();;
					}
					// Cache is stale, clear it and try to reconnect.
					_cachedTcpClient = null;
				}
				
				if (!IsAirListening()) {
					return null;
				}
				
				// Create a new connection
				client = new TcpClient();
				client.LingerState.Enabled = false;
				client.NoDelay = true;
				try {
					client.Connect(IPAddress.Loopback, AirPort);
					_cachedTcpClient = client;
					_lastAirPid = targetPid;
					return client.GetStream();
				} catch (Exception e){
					return null;
				}
			}
		}
		
		public string CallFunction(string data)
		{			
			lock (commLock) {
				// Discards leftover bytes so that the length prefix read below belongs to this
				// reply.
				ClearStream();
				
				try {
					byte[] msgBytes = Encoding.UTF8.GetBytes(data);
					// For example, "abc" has length 3, giving a 7-byte buffer: the 4 length bytes
					// in machine byte order, then the payload.
					byte[] msgSize = BitConverter.GetBytes(msgBytes.Length);
				
					byte[] buffer = new byte[msgBytes.Length+msgSize.Length];
					Array.Copy(msgSize, 0, buffer, 0, 4);
					Array.Copy(msgBytes, 0, buffer, 4, msgBytes.Length);
					
					// send buffer
					stream.Write(buffer, 0, buffer.Length);
					stream.Flush();
					
					// read response message size
					byte[] responseBytes = new byte[4];
					int actualRead = stream.Read(responseBytes, 0, 4);
					if(actualRead != 4) throw new Exception("Error while reading from stream.");
					int responseSize = BitConverter.ToInt32(responseBytes, 0);
					
					// read response message
					byte[] responseBuffer = new byte[responseSize];
					actualRead = 0;
					// Read may return fewer bytes than asked for, so this loops until the whole
					// reply has arrived; a result of zero means the peer closed the connection.
					while(actualRead < responseSize)
					{
						int read = stream.Read(responseBuffer, actualRead, (responseSize - actualRead));
						if (read <= 0) throw new System.IO.IOException("Error while reading from stream.");
						actualRead += read;
					}
					if (stream.DataAvailable) throw new Exception("Error while reading from stream.");
					return Encoding.UTF8.GetString(responseBuffer);
				} catch (System.Net.Sockets.SocketException) {
					// drop cached connection
					_cachedTcpClient = null;
					throw;			
				} catch (System.IO.IOException) {
					// drop cached connection
					_cachedTcpClient = null;
					throw;	
				}
			}
		}
		
		public string GetMovie()
		{
			return "";
		}	
				
		public IntPtr GetContainerWindow() 
		{
			return IntPtr.Zero;
		}

		private void ClearStream()
		{
			stream.Flush();
			byte[] buf = new byte[512];
			while (stream.DataAvailable && stream.Read(buf, 0, buf.Length) > 0) {}
		}
	}
}

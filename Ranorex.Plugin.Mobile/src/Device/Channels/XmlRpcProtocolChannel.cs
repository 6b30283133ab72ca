namespace Ranorex.Plugin.Mobile.Device.Channels {
	using Ranorex.Core.Remoting;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net.Sockets;
	using System.Text;
	using System.Threading;

	using Ranorex.Core;
	using Ranorex.Libs.Threading;
	using XmlRpc;
	using Ranorex.Plugin.Mobile.XmlRpc;
	using Ranorex.Plugin.Mobile.JalvaLor;

	/// <summary>
	/// XML-RPC channel used to receive/emit messages using XmlRpc packets.
	/// </summary>
	internal sealed class XmlRpcProtocolChannel : IProtocolChannel {
		/// <summary>
		/// Default call timeout used when the user does not provide timeout.
		/// </summary>
		public static readonly TimeSpan DefaultTimeout = MobilePluginConfig.RpcCallTimeout.TimeSpan;

		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
		
		private const string XmlHeaderStartTag = "<?";
		private const string XmlHeaderEndTag = "?>";

		private readonly Ranorex.Plugin.Mobile.Device.Channels.INetworkChannel networkChannel;

		private int methodCallIdCounter;
		/// <summary>
		/// Indicates whether the channel is disposed.
		/// </summary>
		public bool IsDisposed { get; private set; }

		/// <summary>
		/// Indicates whether the connection has failed.
		/// </summary>
		public bool ConnectionFailure { get; private set; }

		/// <summary>
		/// Triggered when a request is received.
		/// </summary>
		public event EventHandler<RemoteCallEventArgs> RemoteCallEvent
			= ((a, b) => { });

		/// <summary>
		/// Triggered when an internal failure occurs.
		/// </summary>
		public event EventHandler<FailureEventArgs> FailureEvent
			= (a, b) => { };

		/// <summary>
		/// The current time.
		/// </summary>
		private static DateTime Now { get { return Core.BaseServices.Time.UtcNow; } }

		private readonly List<MethodResponse> responsePackets = new List<MethodResponse>();
		private readonly object callLock = new object();
		private readonly AutoResetEvent responseReceivedHandle = new AutoResetEvent(false);

		private StringBuilder receivedData = new StringBuilder(256 * 1000); // start with 256 kB capacity
		
		private int waitId = -1;

		/// <summary>
		/// Creates an XML-RPC communication channel.
		/// </summary>
		public XmlRpcProtocolChannel(Ranorex.Plugin.Mobile.Device.Channels.INetworkChannel networkChannel) {
			this.networkChannel = networkChannel ?? throw new ArgumentNullException("networkChannel");
			this.networkChannel.DataReceivedEvent += NetworkChannelHandleDataReceivedEvent;
			this.networkChannel.FailureEvent += HandleNetworkChannelFailureEvent;
		}

		/// <summary>
		/// Connects to the remote endpoint.
		/// </summary>
		/// <param name="timeout">Connection timeout.</param>
		public void Connect(TimeSpan timeout) {
			var start = Now;
			networkChannel.Connect(timeout);
			var elapsed = Now - start;
			ProbeConnection(timeout - elapsed);
		}

		/// <summary>
		/// Performs a XMLRPC call, waiting for the response until the timeout elapses.
		/// </summary>
		/// <param name="mc">Method call to perform.</param>
		/// <param name="responseTimeout">Timeout to wait for response.</param>
		/// <returns>The method response.</returns>
		public MethodResponse Call(MethodCall mc, TimeSpan responseTimeout) {
			lock(this.callLock) {
				if(IsDisposed || ConnectionFailure) {
					throw new ObjectDisposedException(MobileResources.ErrorTcpIpChannelNotConnected);
				}

				// Assign method call ID
				mc.MethodCallId = this.methodCallIdCounter++;
				logger.Trace(() => $"Performing call '{mc.MethodName}:{mc.MethodCallId}'.");

				// Send MethodCall
				var data = XmlRpcSerializer.SerializeToString(mc);
				this.responseReceivedHandle.Reset();
				this.networkChannel.Send(data);

				// Waiting for method response
				logger.Trace("Waiting for reply");
				this.WaitForReply(responseTimeout, mc.MethodCallId);
				if(IsDisposed || ConnectionFailure) {
					return null;
				}

				// OK, we have a response. Get it, remove it from our queue
				// and return it to the callee.
				MethodResponse mr = null;
				lock(this.responsePackets) {
					for(int i = this.responsePackets.Count - 1; i >= 0; i--) {
						if(this.responsePackets[i].ResponseId == mc.MethodCallId) {
							mr = this.responsePackets[i];
							this.responsePackets.RemoveAt(i);
						}
					}
				}

				logger.Trace(()=>$"Reply for '{mc.MethodName}:{mc.MethodCallId}' received");
				if(mr != null && mr.ResponseType == MethodResponseType.Fault) {
					throw new RpcException(mr.Fault.FaultString);
				}

				return mr;
			}
		}

		/// <summary>
		/// Cleans up all resources used by this object.
		/// </summary>
		public void Dispose() {
			try {
				this.networkChannel.Dispose();
			} catch(Exception ex) {
				logger.Warn("Failed to clean up XmlRcpEndpoint: " + ex);
			} finally {
				this.IsDisposed = true;
				this.networkChannel.FailureEvent -= HandleNetworkChannelFailureEvent;
				this.networkChannel.DataReceivedEvent -= NetworkChannelHandleDataReceivedEvent;
			}
		}

		/// <summary>
		/// Extracts a protocol packet if it exists.
		/// </summary>
		/// <param name="startTag">Start tag used to extract tags.</param>
		/// <param name="endTag">End tag used to extract tags.</param>
		private string ExtractPacket(string startTag, string endTag) {
			lock(this.receivedData) {
				var startIndex = this.receivedData.ToString().IndexOf(startTag, StringComparison.InvariantCultureIgnoreCase);
				if(startIndex < 0)
					return null;

				var endIndex = this.receivedData.ToString().IndexOf(endTag, startIndex, StringComparison.InvariantCultureIgnoreCase);
				if(startIndex < 0 || endIndex < 0 || startIndex > endIndex)
					return null;

				var tagContent = this.receivedData.ToString().Substring(startIndex, endIndex - startIndex + endTag.Length);

				this.receivedData = this.receivedData.Remove(startIndex, endIndex - startIndex + endTag.Length);
				return tagContent;
			}
		}
		
		/// <summary>
		/// Waits (blocks) until a protocol tag is received or a timeout (given in ms) is reached.
		/// </summary>
		/// <param name="responseTimeout">Time to wait.</param>
		/// <param name="callId">Id of call to wait for.</param>
		private void WaitForReply(TimeSpan responseTimeout, int callId) {
			this.waitId = callId;
			SafeWatch sw = new SafeWatch();
			sw.Start();
			while(sw.ElapsedMilliseconds < responseTimeout.TotalMilliseconds && !IsDisposed && !ConnectionFailure) {
				lock(this.responsePackets) {
					foreach(MethodResponse mr in this.responsePackets) {
						if(mr.ResponseId == callId) {
							return;
						}
					}
				}

				ThreadOps.TracedSleep(10);
			}

			if(ConnectionFailure && !IsDisposed) {
				throw new OperationCanceledException(MobileResources.OperationCancelledXmlRpc);
			} else if(!IsDisposed) {
				throw new TimeoutException(string.Format(MobileResources.ErrorXmlRpcTimeout1A, responseTimeout));
			}
		}

		/// <summary>
		/// Extracts all protocol packets embedded within a string. 
		/// </summary>
		private void ExtractAllDataPackets() {
			lock(this.receivedData) {
				logger.Trace("Extracting all data packets");
				RemoveUselessReceivedData();

				string tagContent;
				do {
					tagContent = this.ExtractPacket("<methodcall>", "</methodcall>");
					if(tagContent == null) {
						tagContent = this.ExtractPacket(MethodResponse.START_TAG, MethodResponse.END_TAG);
						if(tagContent != null) {
							int responseId = -1;
							lock(this.responsePackets) {
								var methodResponse = XmlRpcSerializer.Deserialize(tagContent);
								responseId = methodResponse.ResponseId;
								this.responsePackets.Add(methodResponse);
							}

							if(responseId == waitId) {
								this.responseReceivedHandle.Set();
							} else {
								logger.Warn("Received a replay message with not expected id: " + responseId + ", while expected is: " + waitId);
							}
						}

					} else {
						FireRequestEvent(tagContent);
					}
				} while(tagContent != null);
			}
		}

		private void RemoveUselessReceivedData() {
			logger.Trace("Removing header tags.");
			RemoveXmlHeaderTags();
			logger.Trace("Removing useless characters.");
			RemoveUselessCharacters();
			logger.Trace("Removing useless chars was done.");
		}

		private void RemoveUselessCharacters() {
			receivedData = receivedData.Replace("\0", "");
			var leading = 0;
			while(leading < receivedData.Length && char.IsWhiteSpace(receivedData[leading]))
				leading++;
			receivedData.Remove(0, leading);
		}

		private void RemoveXmlHeaderTags() {
			string xmlMatch;
			do {
				xmlMatch = this.ExtractPacket(XmlHeaderStartTag, XmlHeaderEndTag);
			} while(xmlMatch != null);
		}

		/// <summary>
		/// Probes the connection, waiting until the response is
		/// successfully transferred.
		/// </summary>
		/// <param name="timeout">Timeout until giving up.</param>
		private void ProbeConnection(TimeSpan timeout) {
			var mc = MethodCallFactory.CreateMethodCall("Syn", 1);
			this.Call(mc, timeout);
		}


		#region Event handling

		private void FireFailureEvent(string msg, Exception exc) {
			var args = new FailureEventArgs(msg, exc);
			this.FailureEvent(this, args);
		}

		private void FireRequestEvent(string packet) {
			RemoteCallEventArgs rce;
			try {
				var mc = XmlRpcSerializer.DeserializeMethodCall(packet);
				rce = new RemoteCallEventArgs(mc);

				// One event per handler
				foreach(var handler in this.RemoteCallEvent.GetInvocationList().OfType<EventHandler<RemoteCallEventArgs>>()) {
					ThreadPool.QueueUserWorkItem(_ => handler(this, rce));
				}
			} catch(Exception ex) {
				logger.Warn(ex, "Failed to process request");
			}
		}

		#endregion

		#region Network channel event handling

		private void NetworkChannelHandleDataReceivedEvent(object sender, Ranorex.Plugin.Mobile.Device.Channels.NetworkChannelDataReceivedEventArgs e) {
			lock(this.receivedData) {
				this.receivedData.Append(e.Payload);
			}
			this.ExtractAllDataPackets();
		}

		private void HandleNetworkChannelFailureEvent(object sender, Ranorex.Plugin.Mobile.Device.Channels.FailureEventArgs e) {
			var msg = "XML-RPC Endpoint failure: " + e.Message;
			var exc = new Exception("XmlRpc Endpoint Failure. See inner exception for details", e.Exc);
			FireFailureEvent(msg, exc);

			ConnectionFailure = true;
		}

		#endregion
	}
}

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using FpJson;
using Ranorex.Core;
using Ranorex.SharedWeb.ObroNix.Http;
using Ranorex.SharedWeb.ObroNix.Http.WS;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Message service implementation
    /// </summary>
    public class MsgService
    {
        private const int MsgTimeout = 5000;
        private static readonly Encoding UTF = Encoding.UTF8;
        private static MsgService instance;
        private readonly object msgLock = new object();
        private readonly AutoResetEvent msgReceived = new AutoResetEvent(false);
        private readonly AutoResetEvent msgProcessed = new AutoResetEvent(false);
        private JsonObject currentReply;
        private long seqNum;
        private Stream input;
        private Stream output;
        private NotifyMsgDelegate notifyDelg;
        private string messageServiceName;
        private HttpServer httpServer;
        private WebSocketConnection wsConnection;

        /// <summary>
        /// Gets the message service instance.
        /// </summary>
        public static MsgService Instance => instance;

        /// <summary>
        /// Starts a message service.
        /// </summary>
        /// <param name="serviceName">Name of the service</param>
        /// <param name="input">Messages stream</param>
        /// <param name="output">Replies stream</param>
        /// <param name="ntf">Notification handler</param>
        /// <param name="webSocketPort">Web socket port to be used</param>
        public static void Run(string serviceName, Stream input, Stream output, NotifyMsgDelegate ntf, int webSocketPort)
        {
            instance =
                new MsgService
                {
                    messageServiceName = serviceName,
                    input = input,
                    output = output,
                    notifyDelg = ntf,
                };
            if (webSocketPort > 0)
            {
                try
                {
                    StartAndBindWebSocketServer(webSocketPort, instance);
                }
                catch (Exception)
                {
                    // recover by incrementing the port number
                    try
                    {
                        StartAndBindWebSocketServer(webSocketPort + 139, instance);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Ranorex: Failed to start msghost ws server: " + ex);
                    }
                }
            }
            instance.Run();
        }

        /// <summary>
        /// Message delegate.
        /// </summary>
        /// <param name="o">reply</param>
        public delegate void NotifyMsgDelegate(JsonObject o);

        /// <summary>
        /// Post message.
        /// </summary>
        /// <param name="msg">message</param>
        public void Post(JsonObject msg)
        {
            string contents = msg.ToCompactString();
            byte[] bytes = UTF.GetBytes(contents);
            WriteMsgLen(bytes);
            output.Write(bytes, 0, bytes.Length);
            output.Flush();
        }

        /// <summary>
        /// Post UTF8 message.
        /// </summary>
        /// <param name="msgData">raw message data</param>
        public void Post(string msgData)
        {
            var bytes = UTF.GetBytes(msgData);
            WriteMsgLen(bytes);
            output.Write(bytes, 0, bytes.Length);
            output.Flush();
        }

        /// <summary>
        /// Send message.
        /// </summary>
        /// <param name="funcName">function name</param>
        /// <returns>message</returns>
        public JsonObject Send(string funcName)
        {
            var o = new JsonObject();
            o["f"] = funcName;
            return Send(o);
        }

        /// <summary>
        /// Send message.
        /// </summary>
        /// <param name="funcName">function name</param>
        /// <param name="args">arguments</param>
        /// <returns>message</returns>
        public JsonObject Send(string funcName, params object[] args)
        {
            var o = new JsonObject();
            o["f"] = funcName;
            for (int i = 0; i < args.Length; i++)
            {
                o["arg" + i] = args[i];
            }
            return Send(o);
        }

        /// <summary>
        /// Send message.
        /// </summary>
        /// <param name="tabId">tab id</param>
        /// <param name="frameId">frame id</param>
        /// <param name="funcName">function name</param>
        /// <param name="args">arguments</param>
        /// <returns>reply</returns>
        public JsonObject Send(int tabId, long frameId, string funcName, params object[] args)
        {
            var o = new JsonObject();
            o["f"] = funcName;
            o["tabid"] = tabId;
            o["frameid"] = frameId;
            for (int i = 0; i < args.Length; i++)
            {
                o["arg" + i] = args[i];
            }
            return Send(o);
        }

        /// <summary>
        /// Send message.
        /// </summary>
        /// <param name="request">message</param>
        /// <returns>reply</returns>
        public JsonObject Send(JsonObject request)
        {
            lock(msgLock)
            {
                try
                {
                    request.Set("_n", (double)Interlocked.Read(ref seqNum));
                    currentReply = null;
                    if (wsConnection != null) {
                        wsConnection.PostMessage(request.ToCompactString()).Wait();
                    } else {
                        Post(request);
                    }

                    msgReceived.WaitOne(MsgTimeout);

                    var result = currentReply;
                    Interlocked.Increment(ref seqNum);
                    msgProcessed.Set();

                    if (result == null)
                    {
                        throw new RanorexException("Message timeout reached.");
                    }
                    return result;
                }
                catch (Exception e)
                {
                    Trace.WriteLine($"Ranorex: {messageServiceName} Send exception: {e}");
                    throw;
                }
            }
        }

        /// <summary>
        /// Start the embedded web socket server and send the port to the extension.
        /// </summary>
        /// <param name="webSocketPort">the port to attempt to use</param>
        /// <param name="inst">the instance of the msghost</param>
        private static void StartAndBindWebSocketServer(int webSocketPort, MsgService inst)
        {
            var server = new HttpServer(IPAddress.Loopback, webSocketPort);
            server.WebSocketHandler = new MsgHostWebSocketHandler(instance);
            server.Start();
            inst.httpServer = server;
            inst.BindWebSocketServer(webSocketPort);
        }

        /// <summary>
        /// Notify the extension to upgrade to web socket connection.
        /// </summary>
        /// <param name="webSocketPort">the web socket port to create a connection to</param>
        private void BindWebSocketServer(int webSocketPort)
        {
            Trace.WriteLine("Ranorex: send WS upgrade with port " + webSocketPort);
            var request = new JsonObject();
            request["f"] = "wsUpgrade";
            request["port"] = webSocketPort;
            Post(request);
        }

        private void Run()
        {
            var buffer = new byte[4];
            try
            {
                while (true)
                {
                    int headerRead = 0;
                    while (headerRead < 4)
                    {
                        int headerPart = input.Read(buffer, headerRead, 4 - headerRead);
                        if (headerPart <= 0)
                            break;
                        headerRead += headerPart;
                    }
                    if (headerRead < 4)
                        break;
                    int bytesAvailable = buffer[0] | (buffer[1] << 8) | (buffer[2] << 16) | (buffer[3] << 24);
                    var msgData = new byte[bytesAvailable];
                    int bytesRead = 0;
                    while (bytesRead < bytesAvailable)
                    {
                        int read = input.Read(msgData, bytesRead, bytesAvailable - bytesRead);
                        if (read == 0)
                            break;
                        bytesRead += read;
                    }

                    if (bytesRead < bytesAvailable)
                    {
                        break;
                    }

                    ProcessMsgData(msgData);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine($"Ranorex: Error in {messageServiceName}: {e}");
            }
        }

        private void ProcessMsgData(byte[] msgData)
        {
            var o = JsonObject.FromString(UTF.GetString(msgData));
            if (o.HasKey("notify"))
            {
                ThreadPool.QueueUserWorkItem(DelgWrap, o);
            }
            else
            {
                OnReply(o);
            }
        }

        [SuppressMessage("ReSharper", "SpecifyACultureInStringConversionExplicitly")]
        [SuppressMessage("ReSharper", "ParameterOnlyUsedForPreconditionCheck.Local")]
#pragma warning disable IDE0060 // Remove unused parameter
        private void OnReply(JsonObject o)
        {
            if ((o.HasKey("_n") || !o.HasKey("err")) && (long)o.GetNumber("_n") != Interlocked.Read(ref seqNum))
            {
                Trace.WriteLine($"Ranorex: {messageServiceName} invalid seq number received: {o}");
            }
            else
            {
                currentReply = o;
                msgReceived.Set();
                msgProcessed.WaitOne();
            }
        }
#pragma warning restore IDE0060 // Remove unused parameter

        private void WriteMsgLen(byte[] bytes)
        {
            int byteCount = bytes.Length;
            output.WriteByte((byte)(byteCount & 0x000000ff));
            output.WriteByte((byte)((byteCount & 0x0000ff00) >> 8));
            output.WriteByte((byte)((byteCount & 0x00ff0000) >> 16));
            output.WriteByte((byte)((byteCount & 0x7f000000) >> 24));
        }

        private void DelgWrap(object state)
        {
            try
            {
                notifyDelg((JsonObject)state);
            }
            catch (Exception e)
            {
                Trace.WriteLine($"Ranorex: Error in {messageServiceName} message service notify handler: {e}");
            }
        }

        /// <summary>
        /// Start WS connection to communicate with the extension.
        /// </summary>
        /// <param name="connection">the web socket connection to use</param>
        private void BindWebSocketConnection(WebSocketConnection connection)
        {
        // Continue IPC communication with the connection established
            Trace.WriteLine("Ranorex: incoming WS connection");
            wsConnection = connection;
        }

        /// <summary>
        /// Handles HTTP upgrades to web socket connections on the embedded HTTP server.
        /// </summary>
        private class MsgHostWebSocketHandler : IWebSocketConnectionHandler
        {
            private readonly MsgService msgService;

            /// <summary>
            /// Instanciate a new websocket handler for embedded HTTP server.
            /// </summary>
            /// <param name="msgService">the message service the HTTP server is used for</param>
            public MsgHostWebSocketHandler(MsgService msgService)
            {
                this.msgService = msgService;
            }

            /// <summary>
            /// Gets the web socket connection to use.
            /// </summary>
            public WebSocketConnection Connection { get; private set; }

            /// <summary>
            /// Check if the connection request can be accepted to contain a websocket upgrade.
            /// </summary>
            /// <param name="connection">the current web socket connection</param>
            /// <param name="request">the current HTTP request</param>
            /// <param name="origin">the requsts origin, for security considerations</param>
            /// <param name="host">the uri host</param>
            /// <param name="uri">the target resource uri</param>
            /// <returns><value>true</value> if websocket connection can be upgraded</returns>
            public bool CanAccept(
                WebSocketConnection connection, HttpRequest request,
                string origin, string host, string uri)
            {
                // perform only protocol stuff here, no application upgrades.
                // therefore accept the web socket upgrades of the browser extension (web pages cannot send its origin),
                // independent on what protocol they want
                return origin != null && (origin.StartsWith("moz-extension://", StringComparison.OrdinalIgnoreCase)
                    || origin.StartsWith("chrome-extension://", StringComparison.OrdinalIgnoreCase));
            }

            /// <summary>
            /// Handle connection request containing a web socket upgrade.
            /// </summary>
            /// <param name="connection">the connection request to handle</param>
            /// <returns>asynchronous task for the result</returns>
            public async System.Threading.Tasks.Task Handle(WebSocketConnection connection)
            {
                // close previous connection first
                if (Connection != null)
                    await Connection.Close().ConfigureAwait(false);
                Connection = connection;
                msgService.BindWebSocketConnection(connection);
                connection.ReadTimeout = 0;
                while (connection.Connection.Active)
                {
                    string received = await connection.ReadTextMessage().ConfigureAwait(false);
                    if (received == null)
                        break;  // end of data stream
                    JsonObject reply = JsonObject.FromString(received);
                    msgService.OnReply(reply);
                }
            }

        }

    }
}

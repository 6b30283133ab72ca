/*
 * Sends JSON commands over a tab's WebSocket and matches replies to them by numeric id through
 * pending completion sources. Messages without an id are queued and raised as CommandReceived
 * events, one at a time, on a background dispatcher task. Closing the socket fails every pending
 * command with NotConnected. Dispose and CloseAndCompleteCommandNotification both stop the queue;
 * only the latter waits for the dispatcher to finish.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using NLog;
using WebSocketSharp;

using Ranorex.Common.Extensions;

namespace Ranorex.Plugin.CefHost
{
    internal sealed class WebSocketTabConnection : ITabConnection, IDisposable
    {
        private static readonly NLog.Logger log = Ranorex.Core.LoggerFactory.Get();

        private readonly string id;
        private readonly CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Pending commands keyed by id. Send adds an entry, and the task continuation removes it
        /// once a reply, close or not-connected result completes it.
        /// </summary>
        private readonly ConcurrentDictionary<long, TaskCompletionSource<CefResult<JObject>>> responseEvents;
        /// <summary>
        /// Incoming notifications, filled by the socket's message handler and drained by the
        /// dispatcher.
        /// </summary>
        private readonly BlockingCollection<CommandEventArgs> receivedCommands;
        private readonly Task commandNotificationDispatcher;

        private readonly IWebSocket webSocket;

        /// <summary>
        /// Incremented atomically, so ids are unique per connection and start at 1.
        /// </summary>
        private long commandIdCounter;

        public event EventHandler<CommandEventArgs> CommandReceived;

        public WebSocketTabConnection(string id, IWebSocket webSocket)
        {
            this.id = id;

            cancellationTokenSource = new CancellationTokenSource();
            responseEvents = new ConcurrentDictionary<long, TaskCompletionSource<CefResult<JObject>>>();
            receivedCommands = new BlockingCollection<CommandEventArgs>(new ConcurrentQueue<CommandEventArgs>());

            commandNotificationDispatcher = Task.Factory.StartNew(() =>
            {
                try
                {
                    // The loop ends once adding is completed and the queue is empty, or when the
                    // token is cancelled. TryTake with -1 waits without a timeout.
                    while (!receivedCommands.IsCompleted)
                    {
                        if (receivedCommands.TryTake(out CommandEventArgs eventData,
                                                     -1,
                                                     cancellationTokenSource.Token))
                        {
                            // Handlers run on the dispatcher thread in arrival order, never
                            // concurrently with each other.
                            CommandReceived?.Invoke(this, eventData);
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                }

                log.Debug("Notification dispatching for tab " + this.id + " completed");
            },
            cancellationTokenSource.Token,
            TaskCreationOptions.None,
            TaskScheduler.Default);

            this.webSocket = webSocket;
            // Handlers are attached before Connect so that open, error and early messages are not
            // missed.
            this.webSocket.OnMessage += WebSocket_OnMessage;
            this.webSocket.OnOpen += WebSocket_OnOpen;
            this.webSocket.OnError += WebSocket_OnError;
            this.webSocket.OnClose += WebSocket_OnClose;

            log.Debug("WebSocket Connect (tab " + this.id + ")");
            this.webSocket.Connect();
        }

        public bool IsAlive
        {
            get
            {
                return webSocket.IsAlive;
            }
        }

        public WebSocketState State
        {
            get
            {
                return this.webSocket.ReadyState;
            }
        }

        /// <summary>
        /// Stops intake and cancels the waiting dispatcher without waiting for it, and ignores any
        /// exception raised while doing so.
        /// </summary>
        public void Dispose()
        {
            try
            {
                webSocket.Close();
                receivedCommands.CompleteAdding();
                cancellationTokenSource.Cancel();
            }
            catch (Exception)
            {
            }
        }

        public Task<CefResult<JObject>> Send(string method, params object[] parameters)
        {
            var id = Interlocked.Increment(ref commandIdCounter);
            var tcs = new TaskCompletionSource<CefResult<JObject>>();
            // The entry is registered before sending, so a fast reply arriving on another thread
            // already finds it.
            var success = responseEvents.TryAdd(id, tcs);
            if (!success)
            {
                log.Debug($"Cannot add RequestState {id}:{method}");
                throw new InvalidOperationException("Command ID already in use. (Bug)");
            }

            var data = CreateCommandData(id, method, parameters);
            if (webSocket.ReadyState != WebSocketState.Open)
            {
                log.Debug($"WebSocket is {webSocket.ReadyState} (tab {this.id})");
                // When the socket is not open, the task completes at once with NotConnected and
                // nothing is sent.
                tcs.TrySetResult(CefResult.Error<JObject>(CefErrorType.NotConnected));
            }
            else
            {
                if (NLog.LogManager.GlobalThreshold == NLog.LogLevel.Trace)
                {
                    log.Trace($"Send Command {method} to {webSocket.ReadyState} tab {this.id}: {data}");
                }
                else
                {
                    log.Debug("Send " + method);
                }

                webSocket.Send(data);
            }

            // The continuation removes the entry whatever the outcome and passes on the result.
            return tcs.Task.ContinueWith(task =>
            {
                success = responseEvents.TryRemove(id, out TaskCompletionSource<CefResult<JObject>> _);
                if (!success)
                {
                    log.Debug($"Cannot remove RequestState {id}:{method}");
                    throw new InvalidOperationException("Command ID unknown. (Bug)");
                }

                return task.Result;
            },
            TaskScheduler.Default);
        }

        /// <summary>
        /// Reconnects the socket and reports an error result with the current state if it did not
        /// reach Open.
        /// </summary>
        public CefResult<CefUnit> Connect()
        {
            webSocket.Connect();

            if (webSocket.ReadyState != WebSocketState.Open)
            {
                return CefResult.Error<CefUnit>($"WebSocket is {webSocket.ReadyState}");
            }

            return CefResult.Unit();
        }

        /// <summary>
        /// Returns true only if the dispatcher delivered the remaining queued notifications and
        /// exited within the timeout.
        /// </summary>
        internal bool CloseAndCompleteCommandNotification(TimeSpan timeout)
        {
            webSocket.Close();
            receivedCommands.CompleteAdding();
            return commandNotificationDispatcher.Wait(timeout);
        }

        /// <summary>
        /// Parameters are read as alternating name and value pairs. For example, id 5 with
        /// ("expression", "1+1") gives
        /// {"id":5,"method":"Runtime.evaluate","params":{"expression":"1+1"}} for method
        /// Runtime.evaluate. With no parameters, "params" is omitted.
        /// </summary>
        private string CreateCommandData(long id, string method, params object[] parameters)
        {
            var jsonMessage = new JObject();
            jsonMessage.Add("id", id);
            jsonMessage.Add("method", method);

            if (parameters != null && parameters.Length > 0)
            {
                var obj = new JObject();
                for (var i = 0; i < parameters.Length; i += 2)
                {
                    var key = parameters[i].ToString();
                    obj.Add(key, JToken.FromObject(parameters[i + 1]));
                }

                jsonMessage.Add("params", obj);
            }

            return jsonMessage.ToString(Formatting.None);
        }

        private void WebSocket_OnClose(object sender, CloseEventArgs e)
        {
            if (!e.WasClean)
            {
                log.Debug("Unclean websocket close (tab " + id + "): " + e.Reason);
            }

            // Failing every pending command here keeps callers from waiting forever after a
            // disconnect.
            foreach (var pending in responseEvents.Values)
            {
                pending.TrySetResult(CefResult.Error<JObject>(CefErrorType.NotConnected));
            }
        }

        private void WebSocket_OnError(object sender, ErrorEventArgs e)
        {
            log.Debug($"Websocket ERROR (tab {id}): {e.Exception}");
        }

        private void WebSocket_OnOpen(object sender, EventArgs e)
        {
            log.Debug("Websocket connected (tab " + id + ")");
        }

        private void WebSocket_OnMessage(object sender, MessageEventArgs e)
        {
            var message = (JObject)JsonConvert.DeserializeObject(e.Data);
            var id = (JValue)message["id"];
            // A message without an id is an event notification rather than a reply, so it goes to
            // the queue.
            if (id == null)
            {
                var method = message.Value<string>("method");
                var msgparams = (JObject)message["params"];

                TryAddReceivedCommands(method, msgparams);
            }
            else
            {
                var idl = id.Value<long>();
                var tcs = responseEvents.TryGet(idl);
                if (tcs == null)
                {
                    log.Debug($"Response with no open request received id: {idl} (tab {this.id})");
                    return;
                }

                // A "result" takes precedence; otherwise the "error" text becomes the error, or
                // null if neither is present.
                var result = (JObject)message["result"];
                if (result != null)
                {
                    tcs.TrySetResult(CefResult.Ok(result));
                    return;
                }

                var error = (JObject)message["error"];
                tcs.TrySetResult(CefResult.Error<JObject>(error?.ToString()));
            }
        }

        private void TryAddReceivedCommands(string method, JObject msgparams)
        {
            try
            {
                var ecd = new CommandEventArgs { Method = method, Parameters = msgparams };
                // Add throws once adding has been completed, so notifications arriving after close
                // are logged and dropped.
                receivedCommands.Add(ecd);
            }
            catch (System.InvalidOperationException e)
            {
                log.Debug($"WebSocket_OnMessage add received command to blocking collection error: {e}");
            }
        }
    }
}

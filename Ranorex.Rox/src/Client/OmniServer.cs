/*
 * Starts a child server process for a solution and matches its line-based JSON replies to
 * requests. SendRequestAsync numbers each request, registers a completion source under that
 * number, writes the packet and awaits the source. HandleLine runs on the output-reading thread;
 * it completes the source from the matching response or routes progress lines to their sinks.
 * Lines that are not JSON, and everything on standard error, collect in one log that is given to
 * listeners on a failed response or on exit. Start must run before any request.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ranorex.Rox.Shared.Protocol;

namespace Ranorex.Rox.Client
{
    /// <summary>
    /// Runs the code-intelligence server for a solution as a child process and talks to it over its standard input
    /// and output: one JSON request packet a line in, response packets and progress lines out.
    /// </summary>
    public sealed class OmniServer : IOmniServer
    {
        private readonly string serverPath;
        private readonly string arguments;
        /// <summary>
        /// Keyed by each request's Seq until the matching response arrives or the request ends.
        /// </summary>
        private readonly ConcurrentDictionary<int, TaskCompletionSource<JToken>> pending = new ConcurrentDictionary<int, TaskCompletionSource<JToken>>();
        /// <summary>
        /// Keyed by the sequence ids given to sub-requests, which come from the same counter as
        /// request numbers, so the two never collide.
        /// </summary>
        private readonly ConcurrentDictionary<int, IProgress<RequestProgress>> progresses = new ConcurrentDictionary<int, IProgress<RequestProgress>>();
        private readonly StringBuilder errorLog = new StringBuilder();
        private Process process;
        private int seq;
        /// <summary>
        /// Set by Stop so that an expected exit does not raise OmniServerExited.
        /// </summary>
        private bool stopping;

        /// <param name="serverPath">the server program</param>
        /// <param name="arguments">its arguments before the solution's (e.g. the plug-ins to load)</param>
        public OmniServer(string serverPath, string arguments)
        {
            this.serverPath = serverPath;
            this.arguments = arguments;
        }

        public event EventHandler<OmniServerExitedEventArgs> OmniServerExited;
        public event EventHandler<OmniServerFailureEventArgs> OmniServerFailure;

        public void Start(string solution)
        {
            stopping = false;
            // The solution is quoted after the given arguments: arguments "-x" and solution my
            // app.sln give -x -s "my app.sln".
            process = new Process
            {
                StartInfo = new ProcessStartInfo(serverPath, arguments + " -s \"" + solution + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                    StandardOutputEncoding = Encoding.UTF8
                },
                EnableRaisingEvents = true
            };
            process.OutputDataReceived += (s, e) => { if (e.Data != null) HandleLine(e.Data); };
            // Locked because the output and error handlers run on different threads and both
            // append to the log.
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (errorLog) errorLog.AppendLine(e.Data); };
            process.Exited += HandleExited;
            process.Start();
            // Line handlers fire only after the asynchronous reads begin.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public void Stop()
        {
            stopping = true;
            if (process != null && !process.HasExited)
            {
                // After closing the server's input, waits up to 5000 ms for it to exit, then kills
                // it.
                process.StandardInput.Close();
                if (!process.WaitForExit(5000))
                    process.Kill();
            }
        }

        public Task<T> SendRequestAsync<T>(string command, Shared.Protocol.Request body)
        {
            return SendRequestAsync<T>(command, body, CancellationToken.None);
        }

        public async Task<T> SendRequestAsync<T>(string command, Shared.Protocol.Request body, CancellationToken cancellation)
        {
            if (process == null || process.HasExited)
                throw new InvalidOperationException("The code-intelligence server is not running.");

            // Interlocked keeps numbers distinct across concurrent callers. With seq at 4, the
            // request gets 5, and two progress sub-requests get 6 and 7.
            var requestSeq = Interlocked.Increment(ref seq);
            var multi = body as MultiRequest;
            var requests = multi != null ? multi.requests.ToList() : new List<Shared.Protocol.Request> { body };
            // Only sub-requests that carry a progress sink get their own id.
            foreach (var request in requests.OfType<FileRequestWithProgress>().Where(r => r.Progress != null))
            {
                request.SequenceId = Interlocked.Increment(ref seq);
                progresses[request.SequenceId] = request.Progress;
            }

            RequestPacket packet = multi != null
                ? new MultiRequestPacket { Arguments = requests }
                : (RequestPacket)new SingleRequestPacket { Arguments = body };
            packet.Type = "request";
            packet.Seq = requestSeq;
            packet.Command = command;

            // Continuations run asynchronously so the awaiting code does not run on the output
            // reader inside TrySetResult.
            var answer = new TaskCompletionSource<JToken>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Registered before writing so that a fast reply can find it.
            pending[requestSeq] = answer;
            try
            {
                // Cancellation ends the wait here only; the packet may already have gone to the
                // server.
                using (cancellation.Register(() => answer.TrySetCanceled()))
                {
                    // Locking on the process serialises writes, so packets from concurrent
                    // requests do not interleave on one line.
                    lock (process)
                    {
                        process.StandardInput.WriteLine(JsonConvert.SerializeObject(packet));
                        process.StandardInput.Flush();
                    }
                    var responseBody = await answer.Task.ConfigureAwait(false);
                    // A missing or JSON-null body yields default(T).
                    return responseBody == null || responseBody.Type == JTokenType.Null ? default(T) : responseBody.ToObject<T>();
                }
            }
            finally
            {
                // Runs on success, failure or cancellation, so the maps hold only requests still
                // waiting.
                pending.TryRemove(requestSeq, out _);
                foreach (var request in requests.OfType<FileRequestWithProgress>())
                    progresses.TryRemove(request.SequenceId, out _);
            }
        }

        private void HandleLine(string line)
        {
            JObject packet;
            try
            {
                packet = JObject.Parse(line);
            }
            catch (JsonException)
            {
                // An unparsable line is kept as log text.
                lock (errorLog) errorLog.AppendLine(line);
                return;
            }

            // A progress line is identified by its field; one whose id has no sink is dropped.
            if (packet["ProgressSequenceId"] != null)
            {
                var progress = packet.ToObject<RequestProgressWithSequenceId>();
                if (progresses.TryGetValue(progress.ProgressSequenceId, out var sink))
                    sink.Report(progress);
                return;
            }

            // Packets that are not responses are ignored.
            if ((string)packet["Type"] != "response")
                return;

            var header = packet.ToObject<ResponsePacket>();
            // A response with no waiting request, for example one already cancelled, is ignored.
            if (!pending.TryGetValue(header.Request_seq, out var answer))
                return;
            if (header.Success)
            {
                answer.TrySetResult(packet["Body"]);
            }
            else
            {
                string log;
                lock (errorLog) log = errorLog.ToString();
                // Failure listeners get a copy of the log as it stands at that moment.
                OmniServerFailure?.Invoke(this, new OmniServerFailureEventArgs(new StringBuilder(log), header.Message));
                answer.TrySetException(new InvalidOperationException(header.Command + ": " + header.Message));
            }
        }

        private void HandleExited(object sender, EventArgs e)
        {
            // Exited can come before the last error lines are read; this wait ends when both readers are done.
            ((Process)sender).WaitForExit();
            string log;
            lock (errorLog) log = errorLog.ToString();
            // Fails every request still waiting, so no caller is left hanging after the process
            // ends.
            foreach (var answer in pending.Values)
                answer.TrySetException(new InvalidOperationException("The code-intelligence server exited."));
            // An exit caused by Stop is not reported.
            if (!stopping)
                OmniServerExited?.Invoke(this, new OmniServerExitedEventArgs(log));
        }
    }
}

// Stand-in for the assistant's chat proxy (RexAssistant.Core's chat service, an outside server that cannot be had here). It listens
// on 127.0.0.1 (a free port) and serves the calls of the assistant's client: health, default prompts, chat (whole
// answer, and streamed as server-sent events), clearing a session's history, and trial activation. The answer is
// worked out from the message and the session's earlier messages (no language model stands behind it). Chat calls
// must carry one of the licence credentials it was started with in the License header; requests are counted per
// credential and day against a limit. No licence backend stands behind it: a trial is never activated
// (LICENSE_VALIDATION_UNAVAILABLE), so a trial token is never accepted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RexAssistantProxyStandIn
{
    public sealed class RexAssistantProxy : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> credentials;
        private readonly int dailyRequestLimit;
        private readonly object sync = new object();
        private readonly Dictionary<Guid, List<string>> sessions = new Dictionary<Guid, List<string>>();
        private readonly Dictionary<string, int> requestsToday = new Dictionary<string, int>();
        private readonly Dictionary<string, long> tokensToday = new Dictionary<string, long>();
        private readonly List<JObject> defaultPrompts = new List<JObject>();
        private DateTime today = DateTime.UtcNow.Date;

        public RexAssistantProxy(int dailyRequestLimit, params string[] licenseCredentials)
        {
            this.dailyRequestLimit = dailyRequestLimit;
            credentials = new HashSet<string>(licenseCredentials);

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "RexAssistantProxyStandIn" }.Start();
        }

        public int Port { get; }

        public Uri Url => new Uri($"http://127.0.0.1:{Port}/");

        /// <summary>Chat requests refused for their License header.</summary>
        public int RefusedRequests { get; private set; }

        public void AddDefaultPrompt(string locale, string category, string question)
        {
            lock (sync)
            {
                defaultPrompts.Add(new JObject { ["id"] = (defaultPrompts.Count + 1).ToString(), ["locale"] = locale, ["category"] = category, ["question"] = question });
            }
        }

        /// <summary>The messages the server keeps for a session.</summary>
        public IList<string> SessionMessages(Guid sessionId)
        {
            lock (sync)
            {
                return sessions.TryGetValue(sessionId, out var messages) ? messages.ToList() : new List<string>();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("RexAssistantProxyStandIn <licence credential> [daily request limit]");
                Environment.Exit(1);
            }

            using (var server = new RexAssistantProxy(args.Length > 1 ? int.Parse(args[1]) : 50, args[0]))
            {
                Console.WriteLine($"Listening on {server.Url} (Enter ends)");
                Console.ReadLine();
            }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var path = request.Url.AbsolutePath;
                var method = request.HttpMethod;
                if (method == "GET" && path == "/health")
                {
                    Reply(response, 200, new JObject { ["status"] = "ok" });
                }
                else if (method == "GET" && path == "/api/v1/default-prompts")
                {
                    Reply(response, 200, DefaultPromptsFor(request.QueryString["locale"] ?? string.Empty));
                }
                else if (method == "POST" && path == "/api/v1/trial/activate")
                {
                    var body = ReadBody(request);
                    if (string.IsNullOrEmpty((string)body["fingerprintHash"]) || string.IsNullOrEmpty((string)body["firstUseUtc"]))
                        Error(response, 400, "INVALID_REQUEST", "fingerprintHash and firstUseUtc are required");
                    else
                        Error(response, 502, "LICENSE_VALIDATION_UNAVAILABLE", "no licence validation is reachable from this server");
                }
                else if (method == "POST" && (path == "/api/v1/chat" || path == "/api/v2/chat"))
                {
                    Chat(request, response, path == "/api/v2/chat");
                }
                else if (method == "DELETE" && path.StartsWith("/api/v1/chat/", StringComparison.Ordinal))
                {
                    if (CheckLicense(request, response, out _))
                    {
                        if (!Guid.TryParse(Uri.UnescapeDataString(path.Substring("/api/v1/chat/".Length)), out var sessionId))
                        {
                            Error(response, 400, "INVALID_REQUEST", "the session id is no GUID");
                            return;
                        }
                        bool cleared;
                        lock (sync)
                        {
                            cleared = sessions.Remove(sessionId);
                        }
                        Reply(response, 200, new JObject { ["cleared"] = cleared });
                    }
                }
                else
                {
                    Error(response, 404, "INVALID_REQUEST", "no such resource: " + method + " " + path);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Error(response, 500, "INTERNAL_ERROR", ex.Message);
                }
                catch (Exception)
                {
                }
            }
        }

        private JArray DefaultPromptsFor(string locale)
        {
            lock (sync)
            {
                var language = locale.Split('-', '_')[0];
                var matching = defaultPrompts.Where(p => string.Equals((string)p["locale"], locale, StringComparison.OrdinalIgnoreCase)).ToList();
                if (matching.Count == 0)
                    matching = defaultPrompts.Where(p => string.Equals((string)p["locale"], language, StringComparison.OrdinalIgnoreCase)).ToList();
                if (matching.Count == 0)
                    matching = defaultPrompts.Where(p => (string)p["locale"] == "en").ToList();
                return new JArray(matching.Select(p => new JObject { ["id"] = p["id"], ["category"] = p["category"], ["question"] = p["question"] }));
            }
        }

        private bool CheckLicense(HttpListenerRequest request, HttpListenerResponse response, out string credential)
        {
            credential = request.Headers["License"];
            if (string.IsNullOrWhiteSpace(credential))
            {
                RefusedRequests++;
                Error(response, 400, "INVALID_LICENSE_HEADER", "the License header is missing");
                return false;
            }
            if (!credentials.Contains(credential))
            {
                RefusedRequests++;
                Error(response, 401, "LICENSE_INVALID", "the licence is not valid");
                return false;
            }
            return true;
        }

        private void Chat(HttpListenerRequest request, HttpListenerResponse response, bool stream)
        {
            if (!CheckLicense(request, response, out var credential))
                return;

            var body = ReadBody(request);
            var message = (string)body["message"];
            if (!Guid.TryParse((string)body["package_guid"], out var sessionId) || string.IsNullOrWhiteSpace(message))
            {
                Error(response, 400, "INVALID_REQUEST", "package_guid and message are required");
                return;
            }

            string answer;
            int used;
            long tokens;
            long promptTokens = Words(message).Length;
            lock (sync)
            {
                if (DateTime.UtcNow.Date != today)
                {
                    today = DateTime.UtcNow.Date;
                    requestsToday.Clear();
                    tokensToday.Clear();
                }
                requestsToday.TryGetValue(credential, out used);
                if (used >= dailyRequestLimit)
                {
                    Error(response, 429, "DAILY_REQUEST_LIMIT_REACHED", "the daily request limit is reached", new JObject
                    {
                        ["requestsUsedToday"] = used,
                        ["requestsLimit"] = dailyRequestLimit,
                        ["resetsAt"] = today.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ssZ")
                    });
                    return;
                }
                requestsToday[credential] = ++used;

                if (!sessions.TryGetValue(sessionId, out var history))
                    sessions[sessionId] = history = new List<string>();
                answer = Answer(message, history);
                history.Add(message);

                tokensToday.TryGetValue(credential, out tokens);
                tokens += promptTokens + Words(answer).Length;
                tokensToday[credential] = tokens;
            }

            if (!stream)
            {
                Reply(response, 200, new JObject
                {
                    ["answer"] = answer,
                    ["usage"] = new JObject
                    {
                        ["requestsUsedToday"] = used,
                        ["requestsRemaining"] = dailyRequestLimit - used,
                        ["tokensUsedToday"] = tokens,
                        ["sessionId"] = sessionId.ToString()
                    }
                });
                return;
            }

            response.StatusCode = 200;
            response.ContentType = "text/event-stream";
            response.SendChunked = true;
            using (var writer = new StreamWriter(response.OutputStream, new UTF8Encoding(false)))
            {
                var words = answer.Split(' ');
                for (int i = 0; i < words.Length; i++)
                {
                    var token = i < words.Length - 1 ? words[i] + " " : words[i];
                    WriteEvent(writer, "message", new JObject { ["token"] = token, ["session_id"] = sessionId.ToString() });
                }
                WriteEvent(writer, "metadata", new JObject
                {
                    ["sources"] = new JArray(),
                    ["usage"] = new JObject
                    {
                        ["prompt_tokens"] = promptTokens,
                        ["completion_tokens"] = Words(answer).Length,
                        ["total_tokens"] = tokens
                    }
                });
                WriteEvent(writer, "done", new JObject());
            }
        }

        /// <summary>
        /// The answer restates the message and relates it to the session's previous message.
        /// </summary>
        private static string Answer(string message, List<string> history)
        {
            var words = Words(message);
            var text = $"You wrote {words.Length} word{(words.Length == 1 ? string.Empty : "s")}: \"{message.Trim()}\".";
            if (history.Count == 0)
                return text + " This is the first message of this session.";

            var previous = history[history.Count - 1];
            var shared = words.Select(w => w.ToLowerInvariant()).Intersect(Words(previous).Select(w => w.ToLowerInvariant())).ToList();
            return text + $" It is message {history.Count + 1} of this session; your previous message was \"{previous.Trim()}\""
                + (shared.Count > 0 ? $", sharing {string.Join(", ", shared)}." : ".");
        }

        private static string[] Words(string text)
        {
            return Regex.Split(text.Trim(), @"\s+").Where(w => w.Length > 0).ToArray();
        }

        private static void WriteEvent(StreamWriter writer, string name, JObject data)
        {
            writer.Write("event: " + name + "\n" + "data: " + data.ToString(Formatting.None) + "\n\n");
            writer.Flush();
        }

        private static JObject ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                var text = reader.ReadToEnd();
                return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
            }
        }

        private static void Error(HttpListenerResponse response, int status, string code, string message, JObject detail = null)
        {
            var error = new JObject { ["code"] = code, ["message"] = message };
            if (detail != null)
                error["detail"] = detail;
            Reply(response, status, new JObject { ["error"] = error });
        }

        private static void Reply(HttpListenerResponse response, int status, JToken body)
        {
            var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
        }
    }
}

// Stand-in for an issue tracker's server (the Jira REST API, version 2), which cannot be had here. It listens on
// 127.0.0.1 (a free port) and serves only the calls the integration (Ranorex.Integrations.Jira) makes: projects and their issue types and
// statuses, create metadata, JQL field data, search, create, update, transitions, attachments, user search and the
// signed-in user. Issues are kept in memory; every request must carry the Basic credentials it was started with.
// Its workflow lets an issue move between any two of its statuses; the first status is the one new issues get.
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

namespace JiraServerStandIn
{
    /// <summary>
    /// Serve hands each request to the thread pool; Handle checks the Authorization header by exact
    /// string match and reads the body, then Route runs under one lock over the in-memory projects,
    /// issues and attachment names, so requests never see each other's half-made changes.
    /// </summary>
    public sealed class JiraServer : IDisposable
    {
        private static readonly string[] TextFields = { "summary", "description", "environment" };

        private readonly HttpListener listener = new HttpListener();
        private readonly string authorization;
        private readonly string user;
        private readonly object sync = new object();
        private readonly List<JObject> projects = new List<JObject>();
        private readonly List<JObject> issues = new List<JObject>();
        private readonly Dictionary<string, List<string>> attachments = new Dictionary<string, List<string>>();
        private readonly string[] statuses;
        private int nextId = 10000;

        public JiraServer(string user, string password, params string[] workflowStatuses)
        {
            this.user = user;
            authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
            statuses = workflowStatuses.Length > 0 ? workflowStatuses : new[] { "Open", "In Progress", "Closed" };

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "JiraServerStandIn" }.Start();
        }

        public int Port { get; }

        public Uri Url => new Uri($"http://127.0.0.1:{Port}/");

        /// <summary>Requests refused for their credentials.</summary>
        public int RefusedRequests { get; private set; }

        public void AddProject(string key, string name, params string[] issueTypes)
        {
            lock (sync)
            {
                var project = new JObject
                {
                    ["id"] = NextId(),
                    ["key"] = key,
                    ["name"] = name,
                    ["issueTypes"] = new JArray(issueTypes.Select(t => new JObject { ["id"] = NextId(), ["name"] = t, ["subtask"] = false }))
                };
                projects.Add(project);
            }
        }

        /// <summary>Copies of the projects as the server keeps them.</summary>
        public IList<JObject> Projects
        {
            get { lock (sync) return projects.Select(p => (JObject)p.DeepClone()).ToList(); }
        }

        /// <summary>Copies of the issues as the server keeps them.</summary>
        public IList<JObject> Issues
        {
            get { lock (sync) return issues.Select(i => (JObject)i.DeepClone()).ToList(); }
        }

        public IList<string> AttachmentsOf(string issueKey)
        {
            lock (sync) return attachments.TryGetValue(issueKey, out var names) ? names.ToList() : new List<string>();
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("JiraServerStandIn <user> <password> <project key> [issue type ...]");
                Environment.Exit(1);
            }

            using (var server = new JiraServer(args[0], args[1]))
            {
                server.AddProject(args[2], args[2], args.Length > 3 ? args.Skip(3).ToArray() : new[] { "Bug" });
                Console.WriteLine($"Listening on {server.Url} (Enter ends)");
                Console.ReadLine();
            }
        }

        private string NextId()
        {
            return (nextId++).ToString();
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
            var response = context.Response;
            try
            {
                if (context.Request.Headers["Authorization"] != authorization)
                {
                    lock (sync) RefusedRequests++;
                    Reply(response, 401, new JObject { ["errorMessages"] = new JArray("You are not authenticated.") });
                    return;
                }

                var path = context.Request.Url.AbsolutePath.TrimEnd('/');
                var query = context.Request.QueryString;
                var method = context.Request.HttpMethod;
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                lock (sync)
                {
                    Route(response, method, path, query, body, context.Request.ContentType ?? string.Empty);
                }
            }
            catch (Exception ex)
            {
                Reply(response, 500, new JObject { ["errorMessages"] = new JArray(ex.Message) });
            }
        }

        private void Route(HttpListenerResponse response, string method, string path, System.Collections.Specialized.NameValueCollection query,
            string body, string contentType)
        {
            const string rest = "/rest/api/2/";
            if (!path.StartsWith(rest))
            {
                Reply(response, 404, null);
                return;
            }

            var parts = path.Substring(rest.Length).Split('/').Select(Uri.UnescapeDataString).ToArray();
            switch (method + " " + parts[0])
            {
                case "GET myself":
                    Reply(response, 200, new JObject { ["name"] = user, ["active"] = true });
                    return;
                case "GET project":
                    if (parts.Length == 1)
                    {
                        Reply(response, 200, new JArray(projects));
                        return;
                    }

                    var project = FindProject(parts[1]);
                    if (project == null)
                        Reply(response, 404, Error($"No project could be found with key '{parts[1]}'."));
                    else if (parts.Length == 3 && parts[2] == "statuses")
                        Reply(response, 200, new JArray(((JArray)project["issueTypes"]).Select(t => new JObject
                        {
                            ["id"] = t["id"], ["name"] = t["name"], ["statuses"] = new JArray(statuses.Select(Status))
                        })));
                    else
                        Reply(response, 200, project);
                    return;
                case "GET issue" when parts.Length == 2 && parts[1] == "createmeta":
                    Reply(response, 200, CreateMeta(query["projectKeys"], query["issuetypeNames"]));
                    return;
                case "GET jql" when parts.Length == 2 && parts[1] == "autocompletedata":
                    Reply(response, 200, new JObject
                    {
                        ["visibleFieldNames"] = new JArray(TextFields.Select(f => new JObject
                        {
                            ["value"] = f, ["displayName"] = char.ToUpperInvariant(f[0]) + f.Substring(1), ["searchable"] = "true",
                            ["operators"] = new JArray("~", "!~", "is", "is not")
                        }))
                    });
                    return;
                case "GET search":
                    Search(response, query["jql"], int.TryParse(query["maxResults"], out var max) ? max : 50);
                    return;
                case "POST issue" when parts.Length == 1:
                    CreateIssue(response, JObject.Parse(body));
                    return;
                case "GET user" when parts.Length == 2 && parts[1] == "search":
                    var name = query["username"] ?? query["query"] ?? string.Empty;
                    Reply(response, 200, string.Equals(name, user, StringComparison.OrdinalIgnoreCase)
                        ? new JArray(new JObject { ["name"] = user, ["active"] = true })
                        : new JArray());
                    return;
            }

            var issue = parts[0] == "issue" && parts.Length >= 2 ? FindIssue(parts[1]) : null;
            if (issue == null)
            {
                Reply(response, 404, Error("Issue does not exist or you do not have permission to see it."));
                return;
            }

            var sub = parts.Length > 2 ? parts[2] : string.Empty;
            switch (method + " " + sub)
            {
                case "GET ":
                    Reply(response, 200, issue);
                    return;
                case "PUT ":
                    // Only fields are applied, each value replacing the stored one whole; the
                    // update operations Jira also takes are ignored, and unknown fields are stored
                    // rather than refused.
                    foreach (var field in (JObject)JObject.Parse(body)["fields"] ?? new JObject())
                        issue["fields"][field.Key] = field.Value;
                    Reply(response, 204, null);
                    return;
                case "GET transitions":
                    var current = (string)issue["fields"]["status"]["name"];
                    // Every status but the current one is offered, with the status's index as
                    // transition id: with Open, In Progress, Closed and the issue Open, ids 1 and
                    // 2 lead to In Progress and Closed. Jira offers only its workflow's
                    // transitions.
                    Reply(response, 200, new JObject
                    {
                        ["transitions"] = new JArray(statuses.Where(s => s != current).Select(s => new JObject
                        {
                            ["id"] = Array.IndexOf(statuses, s).ToString(), ["name"] = s, ["to"] = Status(s)
                        }))
                    });
                    return;
                case "POST transitions":
                    var id = (string)JObject.Parse(body)["transition"]?["id"];
                    // Any index in range is accepted, even the current status's own, which Jira
                    // would refuse as not available for the issue.
                    if (!int.TryParse(id, out var index) || index < 0 || index >= statuses.Length)
                    {
                        Reply(response, 400, Error($"Transition id '{id}' is not valid for this issue."));
                        return;
                    }

                    issue["fields"]["status"] = Status(statuses[index]);
                    Reply(response, 204, null);
                    return;
                case "POST attachments":
                    // Only file names are taken from the multipart body and the file content is
                    // not kept; Jira's check for the X-Atlassian-Token header is not made.
                    var names = Regex.Matches(body, "filename=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
                    var key = (string)issue["key"];
                    if (!attachments.ContainsKey(key))
                        attachments[key] = new List<string>();
                    attachments[key].AddRange(names);
                    Reply(response, 200, new JArray(names.Select(n => new JObject { ["filename"] = n })));
                    return;
            }

            Reply(response, 404, null);
        }

        private JObject CreateMeta(string projectKeys, string issueTypeNames)
        {
            // Without projectKeys the list of keys is one empty string, so no project is returned;
            // Jira then lists every project.
            var keys = (projectKeys ?? string.Empty).Split(',');
            var typeNames = issueTypeNames?.Split(',');
            return new JObject
            {
                ["projects"] = new JArray(projects.Where(p => keys.Contains((string)p["key"])).Select(p => new JObject
                {
                    ["id"] = p["id"], ["key"] = p["key"], ["name"] = p["name"],
                    ["issuetypes"] = new JArray(((JArray)p["issueTypes"])
                        .Where(t => typeNames == null || typeNames.Contains((string)t["name"]))
                        .Select(t => new JObject
                        {
                            ["id"] = t["id"], ["name"] = t["name"],
                            ["fields"] = new JObject(TextFields.Select(f => new JProperty(f, new JObject
                            {
                                ["name"] = char.ToUpperInvariant(f[0]) + f.Substring(1), ["required"] = f == "summary",
                                ["schema"] = new JObject { ["type"] = "string" }
                            })))
                        }))
                }))
            };
        }

        /// <summary>
        /// JQL as the integration writes it: project=KEY AND (field~"text" OR field="text" ...).
        /// </summary>
        private void Search(HttpListenerResponse response, string jql, int maxResults)
        {
            var match = Regex.Match(jql ?? string.Empty, @"^project\s*=\s*(\S+)\s+AND\s+\((.*)\)$");
            // Any JQL not of this one shape is refused with 400, where Jira would accept it.
            if (!match.Success)
            {
                Reply(response, 400, Error($"Error in the JQL query: '{jql}'."));
                return;
            }

            var projectKey = match.Groups[1].Value;
            var terms = Regex.Matches(match.Groups[2].Value, @"(\w+)\s*(~|=)\s*""((?:[^""\\]|\\.)*)""").Cast<Match>()
                .Select(m => new { Field = m.Groups[1].Value, Op = m.Groups[2].Value, Text = Regex.Unescape(m.Groups[3].Value) })
                .ToList();

            var found = issues
                .Where(i => (string)i["fields"]["project"]["key"] == projectKey)
                .Where(i => terms.Any(t =>
                {
                    var value = (string)i["fields"][t.Field] ?? string.Empty;
                    // Here ~ is a case-insensitive substring test, not Jira's word-based text
                    // search; = needs the exact text.
                    return t.Op == "=" ? value == t.Text : value.IndexOf(t.Text, StringComparison.OrdinalIgnoreCase) >= 0;
                }))
                .Take(maxResults)
                .ToList();
            // Here total is the count after maxResults is applied, and startAt is ignored, whereas
            // Jira's total counts every match and pages by startAt.
            Reply(response, 200, new JObject { ["total"] = found.Count, ["maxResults"] = maxResults, ["issues"] = new JArray(found) });
        }

        private void CreateIssue(HttpListenerResponse response, JObject body)
        {
            var fields = (JObject)body["fields"];
            var project = FindProject((string)fields?["project"]?["key"] ?? (string)fields?["project"]?["id"]);
            var typeName = (string)fields?["issuetype"]?["name"];
            var type = project?["issueTypes"].FirstOrDefault(t => (string)t["name"] == typeName || (string)t["id"] == (string)fields["issuetype"]["id"]);
            if (project == null || type == null || string.IsNullOrEmpty((string)fields["summary"]))
            {
                // Only the first missing field is reported, where Jira lists each invalid field in
                // errors.
                Reply(response, 400, new JObject
                {
                    ["errors"] = new JObject
                    {
                        [project == null ? "project" : type == null ? "issuetype" : "summary"] =
                            project == null ? "valid project is required" : type == null ? "valid issue type is required" : "You must specify a summary of the issue."
                    }
                });
                return;
            }

            var id = NextId();
            var key = $"{project["key"]}-{issues.Count(i => (string)i["fields"]["project"]["key"] == (string)project["key"]) + 1}";
            var stored = (JObject)fields.DeepClone();
            stored["project"] = new JObject { ["id"] = project["id"], ["key"] = project["key"], ["name"] = project["name"] };
            stored["issuetype"] = type.DeepClone();
            stored["status"] = Status(statuses[0]);
            issues.Add(new JObject { ["id"] = id, ["key"] = key, ["self"] = $"{Url}rest/api/2/issue/{id}", ["fields"] = stored });
            Reply(response, 201, new JObject { ["id"] = id, ["key"] = key, ["self"] = $"{Url}rest/api/2/issue/{id}" });
        }

        private JObject FindProject(string keyOrId)
        {
            return projects.FirstOrDefault(p => (string)p["key"] == keyOrId || (string)p["id"] == keyOrId);
        }

        private JObject FindIssue(string keyOrId)
        {
            return issues.FirstOrDefault(i => (string)i["key"] == keyOrId || (string)i["id"] == keyOrId);
        }

        private JObject Status(string name)
        {
            return new JObject { ["id"] = (Array.IndexOf(statuses, name) + 1).ToString(), ["name"] = name };
        }

        private static JObject Error(string message)
        {
            return new JObject { ["errorMessages"] = new JArray(message) };
        }

        private static void Reply(HttpListenerResponse response, int status, JToken body)
        {
            response.StatusCode = status;
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                response.ContentType = "application/json";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }

            response.Close();
        }
    }
}

// Stand-in of an Azure DevOps server (the test plan service of one organization or collection), which cannot be
// had here. It listens on 127.0.0.1 on a free port and serves only the REST calls the integration makes: the
// project, and the test plans, suites and cases of a project. What it serves is kept in memory and set up
// through its own methods. Every call needs the personal access token (Basic authentication with any user, or
// Bearer); otherwise it answers 401.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace AdoServerStandIn
{
    public sealed class AdoServer : IDisposable
    {
        private readonly object sync = new object();
        private readonly string organization;
        private readonly string personalAccessToken;
        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> projects = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Item> plans = new List<Item>();
        private readonly List<Item> suites = new List<Item>();
        private readonly List<Item> testCases = new List<Item>();
        private int nextId = 1;

        public AdoServer(string organization, string personalAccessToken)
        {
            this.organization = organization;
            this.personalAccessToken = personalAccessToken;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            CollectionUrl = $"http://127.0.0.1:{port}/{organization}";
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>
        /// The organization's address, as the integration's organization setting takes it.
        /// </summary>
        public string CollectionUrl { get; }

        public void AddProject(string name)
        {
            lock (sync)
                projects.Add(name);
        }

        public int AddPlan(string project, string name)
        {
            return Add(plans, new Item { Project = project, Name = name });
        }

        public int AddSuite(int planId, string name)
        {
            return Add(suites, new Item { ParentId = planId, Name = name });
        }

        public int AddTestCase(int planId, int suiteId, string title, params string[] tags)
        {
            return Add(testCases, new Item { PlanId = planId, ParentId = suiteId, Name = title, Tags = tags });
        }

        public void Dispose()
        {
            listener.Close();
        }

        private int Add(List<Item> list, Item item)
        {
            lock (sync)
            {
                item.Id = nextId++;
                list.Add(item);
                return item.Id;
            }
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            int status;
            JToken body;
            try
            {
                if (!Authorized(context.Request.Headers["Authorization"]))
                {
                    status = 401;
                    body = new JObject { ["message"] = "Unauthorized" };
                }
                else
                {
                    lock (sync)
                        status = Route(context.Request.HttpMethod, context.Request.Url.AbsolutePath, out body);
                }
            }
            catch (Exception ex)
            {
                status = 500;
                body = new JObject { ["message"] = ex.Message };
            }

            var bytes = Encoding.UTF8.GetBytes(body.ToString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            using (var output = context.Response.OutputStream)
                output.Write(bytes, 0, bytes.Length);
        }

        private bool Authorized(string header)
        {
            if (header == null)
                return false;
            if (header.StartsWith("Bearer ", StringComparison.Ordinal))
                return header.Substring(7) == personalAccessToken;
            if (!header.StartsWith("Basic ", StringComparison.Ordinal))
                return false;
            string pair;
            try
            {
                pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6)));
            }
            catch (FormatException)
            {
                return false;
            }
            var colon = pair.IndexOf(':');
            return colon >= 0 && pair.Substring(colon + 1) == personalAccessToken;
        }

        private int Route(string method, string path, out JToken body)
        {
            body = new JObject { ["message"] = "Not found" };
            // Every method but GET gets 405 here, while the real service also takes POST, PATCH
            // and DELETE on these routes to create, change and remove plans, suites and cases.
            if (method != "GET")
                return 405;

            // Only the path is routed, so the query string, api-version and continuation token
            // included, is ignored here, whereas the real service reads it.
            var segments = path.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            if (segments.Length < 3 || !segments[0].Equals(organization, StringComparison.OrdinalIgnoreCase))
                return 404;

            // {organization}/_apis/projects/{project}
            if (Is(segments, 1, "_apis") && Is(segments, 2, "projects") && segments.Length == 4)
            {
                // Projects are matched by name only, ignoring case, and the answer holds just the
                // name; the real service also accepts the project's ID and returns more fields,
                // such as the ID and state.
                if (!projects.Contains(segments[3]))
                    return 404;
                body = new JObject { ["name"] = segments[3] };
                return 200;
            }

            // {organization}/{project}/_apis/testplan/plans[/{planId}/suites[/{suiteId}/TestCase]]
            var project = segments[1];
            if (!projects.Contains(project) || !Is(segments, 2, "_apis") || !Is(segments, 3, "testplan") || !Is(segments, 4, "plans"))
                return 404;
            // Lists come back whole in one answer with no continuation token, whereas the real
            // service may split long lists of plans, suites and cases into pages, so a paging loop
            // sees a single page here.
            if (segments.Length == 5)
                return List(plans.Where(p => p.Project.Equals(project, StringComparison.OrdinalIgnoreCase))
                    .Select(p => new JObject { ["id"] = p.Id, ["name"] = p.Name }), out body);

            var plan = plans.FirstOrDefault(p => p.Id.ToString() == segments[5] && p.Project.Equals(project, StringComparison.OrdinalIgnoreCase));
            if (plan == null || !Is(segments, 6, "suites"))
                return 404;
            if (segments.Length == 7)
                return List(suites.Where(s => s.ParentId == plan.Id)
                    .Select(s => new JObject { ["id"] = s.Id, ["name"] = s.Name, ["plan"] = new JObject { ["id"] = plan.Id } }), out body);

            var suite = suites.FirstOrDefault(s => s.Id.ToString() == segments[7] && s.ParentId == plan.Id);
            if (suite == null || !Is(segments, 8, "TestCase") || segments.Length != 9)
                return 404;
            // Each case carries only its work item's id, name and tags, joined with "; " in one
            // System.Tags entry; the real answer holds more for each case, such as its point
            // assignments.
            return List(testCases.Where(c => c.ParentId == suite.Id && c.PlanId == plan.Id)
                .Select(c => new JObject
                {
                    ["workItem"] = new JObject
                    {
                        ["id"] = c.Id,
                        ["name"] = c.Name,
                        ["workItemFields"] = new JArray(new JObject { ["System.Tags"] = string.Join("; ", c.Tags) })
                    }
                }), out body);
        }

        private static bool Is(string[] segments, int index, string name)
        {
            return segments.Length > index && segments[index].Equals(name, StringComparison.OrdinalIgnoreCase);
        }

        private static int List(IEnumerable<JObject> items, out JToken body)
        {
            var value = new JArray(items);
            body = new JObject { ["value"] = value, ["count"] = value.Count };
            return 200;
        }

        private sealed class Item
        {
            public int Id;
            public string Project;
            public string Name;
            public int ParentId;
            public int PlanId;
            public string[] Tags = new string[0];
        }
    }
}

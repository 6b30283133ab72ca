// Stand-in for a TestRail server (REST API v2 at "<server>/index.php?/api/v2/<method>/<ids>&<filters>"): serves
// only the calls the TestRail integration makes, on 127.0.0.1 and a free port, keeps everything posted in memory
// and checks HTTP basic credentials. Errors are answered as the service does: a status code with {"error": "..."}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TestRailServer
{
    public sealed class TestRailServer : IDisposable
    {
        private const string ApiPrefix = "/api/v2/";

        private readonly HttpListener listener = new HttpListener();
        private readonly string user;
        private readonly string password;
        private readonly object sync = new object();
        private int nextId = 1;

        // the server's configuration: one default template, the case types and the custom case fields
        // the integration expects (automation type and steps)
        private readonly List<JObject> templates = new List<JObject>
        {
            new JObject { ["id"] = 1, ["name"] = "Test Case (Text)", ["is_default"] = true },
            new JObject { ["id"] = 2, ["name"] = "Test Case (Steps)", ["is_default"] = false },
        };
        private readonly List<JObject> caseTypes = new List<JObject>
        {
            new JObject { ["id"] = 1, ["name"] = "Other", ["is_default"] = true },
            new JObject { ["id"] = 3, ["name"] = "Automated", ["is_default"] = false },
        };
        private readonly List<JObject> caseFields = new List<JObject>
        {
            Field(1, "automation_type", 6, false),
            Field(2, "steps", 3, false),
        };

        public TestRailServer(string user, string password)
        {
            this.user = user;
            this.password = password;
            Port = FreePort();
            listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
        }

        public int Port { get; }

        /// <summary>The address a TestRail user enters (the integration appends "/index.php?/api/v2/").</summary>
        public string BaseUri => $"http://127.0.0.1:{Port}";

        public List<JObject> Projects { get; } = new List<JObject>();
        public List<JObject> Suites { get; } = new List<JObject>();
        public List<JObject> Sections { get; } = new List<JObject>();
        public List<JObject> Cases { get; } = new List<JObject>();
        public List<JObject> Runs { get; } = new List<JObject>();
        public List<JObject> Results { get; } = new List<JObject>();

        public TestRailServer Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "TestRailServer" }.Start();
            return this;
        }

        public void Dispose()
        {
            listener.Close();
        }

        private static JObject Field(int id, string name, int typeId, bool required)
        {
            return new JObject
            {
                ["id"] = id, ["name"] = name, ["description"] = null, ["display_order"] = id, ["system_name"] = "custom_" + name, ["label"] = name, ["type_id"] = typeId,
                ["is_active"] = true, ["include_all"] = true, ["template_ids"] = new JArray(),
                ["configs"] = new JArray(new JObject
                {
                    ["id"] = Guid.NewGuid().ToString(),
                    ["context"] = new JObject { ["is_global"] = true, ["project_ids"] = null },
                    ["options"] = new JObject { ["is_required"] = required },
                }),
            };
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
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
            int status = 200;
            JToken answer;
            try
            {
                if (!Authorized(context.Request))
                {
                    status = 401;
                    answer = Error("Authentication failed: invalid or missing user/password or session cookie.");
                }
                else
                {
                    string body;
                    using (var reader = new System.IO.StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    lock (sync)
                    {
                        answer = Dispatch(context.Request.HttpMethod, context.Request.Url.Query, body, ref status);
                    }
                }
            }
            catch (Exception ex)
            {
                status = 400;
                answer = Error(ex.Message);
            }

            var bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Only the exact password passes here; TestRail also accepts a user's API key in the
        /// password's place.
        /// </summary>
        private bool Authorized(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            var colon = pair.IndexOf(':');
            return colon > 0 && pair.Substring(0, colon) == user && pair.Substring(colon + 1) == password;
        }

        private static JObject Error(string message) => new JObject { ["error"] = message };

        /// <summary>
        /// "?/api/v2/add_case/12&amp;x=1" gives method "add_case", ids [12] and filters {x: 1}.
        /// </summary>
        private JToken Dispatch(string httpMethod, string query, string body, ref int status)
        {
            var call = Uri.UnescapeDataString(query.TrimStart('?'));
            if (!call.StartsWith(ApiPrefix))
            {
                status = 404;
                return Error("Unknown path.");
            }
            var parts = call.Substring(ApiPrefix.Length).Split('&');
            var path = parts[0].Split('/');
            var method = path[0];
            var ids = path.Skip(1).Select(int.Parse).ToArray();
            var filters = parts.Skip(1).Select(p => p.Split('=')).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : string.Empty);
            var isPost = httpMethod == "POST";
            var data = isPost && !string.IsNullOrWhiteSpace(body) ? JObject.Parse(body) : new JObject();

            if (method.StartsWith("add_") || method.StartsWith("update_") || method.StartsWith("delete_"))
            {
                if (!isPost)
                {
                    status = 400;
                    return Error($"This method requires a POST request ({method}).");
                }
            }
            else if (isPost)
            {
                status = 400;
                return Error($"This method requires a GET request ({method}).");
            }

            switch (method)
            {
                case "get_case_fields": return new JArray(caseFields);
                // Always an empty list here, while TestRail returns the result fields configured
                // on the server.
                case "get_result_fields": return new JArray();
                case "get_case_types": return new JArray(caseTypes);
                case "get_templates": Find(Projects, ids[0], "project_id"); return new JArray(templates);
                // A single user built from the login, with its email set to the user name;
                // TestRail lists every user of the instance.
                case "get_users": return new JArray(new JObject { ["id"] = 1, ["name"] = user, ["email"] = user, ["is_active"] = true });
                // Milestones here and plans below are always empty, whereas TestRail returns those
                // the project holds.
                case "get_milestones": Find(Projects, ids[0], "project_id"); return new JArray();
                case "get_plans": Find(Projects, ids[0], "project_id"); return new JArray();

                case "get_projects":
                    return new JArray(Projects.Where(p => !filters.ContainsKey("is_completed")
                        || (bool)p["is_completed"] == (filters["is_completed"] == "1")));
                case "get_project": return Find(Projects, ids[0], "project_id");
                case "add_project":
                    return Add(Projects, data, "name", p =>
                    {
                        p["suite_mode"] = p["suite_mode"] ?? 1;
                        p["is_completed"] = false;
                        p["url"] = $"{BaseUri}/index.php?/projects/overview/{p["id"]}";
                    });

                case "get_suites":
                    Find(Projects, ids[0], "project_id");
                    return new JArray(Suites.Where(s => (int)s["project_id"] == ids[0]));
                case "get_suite": return Find(Suites, ids[0], "suite_id");
                case "add_suite":
                    Find(Projects, ids[0], "project_id");
                    return Add(Suites, data, "name", s =>
                    {
                        s["project_id"] = ids[0];
                        s["url"] = $"{BaseUri}/index.php?/suites/view/{s["id"]}";
                    });

                // Here suite_id is required for every project, both for sections and for cases
                // below; TestRail needs it only when the project is not in single-suite mode.
                case "get_sections":
                    Find(Projects, ids[0], "project_id");
                    return new JArray(Sections.Where(s => (int)s["suite_id"] == SuiteFilter(filters)));
                case "add_section":
                    Find(Projects, ids[0], "project_id");
                    Find(Suites, (int?)data["suite_id"] ?? 0, "suite_id");
                    if (data["parent_id"] != null && data["parent_id"].Type != JTokenType.Null)
                    {
                        Find(Sections, (int)data["parent_id"], "parent_id");
                    }
                    // Every section gets depth 0 here, even under a parent_id; in TestRail, depth
                    // is the section's nesting level.
                    return Add(Sections, data, "name", s => s["depth"] = 0);

                case "get_cases":
                    Find(Projects, ids[0], "project_id");
                    return new JArray(Cases.Where(c => (int)c["suite_id"] == SuiteFilter(filters)));
                case "get_case": return Find(Cases, ids[0], "case_id");
                case "add_case":
                    var section = Find(Sections, ids[0], "section_id");
                    return Add(Cases, data, "title", c =>
                    {
                        c["section_id"] = ids[0];
                        c["suite_id"] = section["suite_id"];
                        c["template_id"] = c["template_id"] ?? 1;
                    });
                case "update_case":
                    var existingCase = Find(Cases, ids[0], "case_id");
                    foreach (var property in data.Properties().Where(p => p.Name != "id"))
                    {
                        existingCase[property.Name] = property.Value;
                    }
                    return existingCase;

                case "get_runs":
                    Find(Projects, ids[0], "project_id");
                    return new JArray(Runs.Where(r => (int)r["project_id"] == ids[0]
                        && (!filters.ContainsKey("suite_id") || (int)r["suite_id"] == SuiteFilter(filters))));
                case "get_run": return Find(Runs, ids[0], "run_id");
                case "add_run":
                    Find(Projects, ids[0], "project_id");
                    var suiteId = (int?)data["suite_id"] ?? 0;
                    Find(Suites, suiteId, "suite_id");
                    return Add(Runs, data, "name", r =>
                    {
                        r["project_id"] = ids[0];
                        r["is_completed"] = false;
                        r["plan_id"] = null;
                        var includeAll = (bool?)r["include_all"] ?? true;
                        r["include_all"] = includeAll;
                        r["case_ids"] = new JArray(Cases.Where(c => (int)c["suite_id"] == suiteId
                            && (includeAll || ((JArray)data["case_ids"] ?? new JArray()).Any(id => (int)id == (int)c["id"])))
                            .Select(c => c["id"]));
                    });
                // Only name and description are taken here; TestRail's update_run also changes
                // fields such as include_all and case_ids.
                case "update_run":
                    var run = Find(Runs, ids[0], "run_id");
                    foreach (var property in data.Properties().Where(p => p.Name == "name" || p.Name == "description"))
                    {
                        run[property.Name] = property.Value;
                    }
                    return run;

                case "add_result_for_case":
                    var resultRun = Find(Runs, ids[0], "run_id");
                    if (!((JArray)resultRun["case_ids"]).Any(id => (int)id == ids[1]))
                    {
                        throw new ArgumentException($"Field :case_id is not a valid test case or not part of run {ids[0]}.");
                    }
                    if (data["status_id"] == null)
                    {
                        throw new ArgumentException("Field :status_id is a required field.");
                    }
                    var result = (JObject)data.DeepClone();
                    result["id"] = nextId++;
                    result["run_id"] = ids[0];
                    result["case_id"] = ids[1];
                    // TestRail gives each test its own id; here the id is derived, so run 3 and
                    // case 7 give test 300007.
                    result["test_id"] = ids[0] * 100000 + ids[1];
                    result["created_on"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    Results.Add(result);
                    return result;
                case "get_results_for_case":
                    Find(Runs, ids[0], "run_id");
                    return new JArray(Results.Where(r => (int)r["run_id"] == ids[0] && (int)r["case_id"] == ids[1]).Reverse());
            }

            status = 400;
            return Error($"Unknown method '{method}'.");
        }

        private static int SuiteFilter(Dictionary<string, string> filters)
        {
            if (!filters.TryGetValue("suite_id", out var suite))
            {
                throw new ArgumentException("Field :suite_id is a required field.");
            }
            return int.Parse(suite);
        }

        private static JObject Find(List<JObject> items, int id, string field)
        {
            var item = items.FirstOrDefault(i => (int)i["id"] == id);
            if (item == null)
            {
                throw new ArgumentException($"Field :{field} is not a valid or accessible item ({id}).");
            }
            return item;
        }

        private JObject Add(List<JObject> items, JObject data, string requiredField, Action<JObject> complete)
        {
            if (string.IsNullOrEmpty((string)data[requiredField]))
            {
                throw new ArgumentException($"Field :{requiredField} is a required field.");
            }
            var item = (JObject)data.DeepClone();
            item["id"] = nextId++;
            complete(item);
            items.Add(item);
            return item;
        }
    }
}

// Stand-in for the code-intelligence server host (not served). Usage:
//   OmniSharp.Host.exe --plugin <handler assembly> [--plugin ...] -s <project file or folder>
// Loads the C# files of the project into the workspace, composes the plug-ins' request handlers (MEF exports of
// IRequestHandler with their endpoint name), then reads request packets, one JSON line each, from standard input and
// writes a response packet for each to standard output. A packet whose Arguments is an array runs the handler once
// per element; responses that can be merged (IAggregateResponse) are merged, otherwise the first is returned.
using System;
using System.Collections.Generic;
using System.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OmniSharp.Mef;
using OmniSharp.Models;
using OmniSharp.Services;

namespace OmniSharp.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var plugins = new List<Assembly>();
            string solution = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--plugin") plugins.Add(Assembly.LoadFrom(Path.GetFullPath(args[i + 1])));
                else if (args[i] == "-s") solution = args[i + 1];
            }
            if (solution == null || plugins.Count == 0)
            {
                Console.Error.WriteLine("usage: OmniSharp.Host --plugin <assembly> -s <project file or folder>");
                return 1;
            }

            var workspace = new OmniSharpWorkspace();
            var projectSystem = new FolderProjectSystem(workspace, solution);
            projectSystem.Initalize(null);
            workspace.Initialized = true;

            var container = new ContainerConfiguration()
                .WithAssemblies(plugins)
                .WithExport<ILoggerFactory>(new LoggerFactory())
                .WithExport(workspace)
                .WithExport<IProjectSystem>(projectSystem)
                .CreateContainer();
            var handlers = new Dictionary<string, IRequestHandler>();
            foreach (var export in container.GetExports<Lazy<IRequestHandler, OmniSharpRequestHandlerMetadata>>())
                handlers[export.Metadata.EndpointName] = export.Value;

            var output = Console.Out;
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                var packet = JObject.Parse(line);
                var response = new JObject
                {
                    ["Type"] = "response",
                    ["Request_seq"] = packet["Seq"],
                    ["Command"] = packet["Command"],
                    ["Running"] = true
                };
                try
                {
                    IRequestHandler handler;
                    if (!handlers.TryGetValue((string)packet["Command"], out handler))
                        throw new InvalidOperationException("No handler for " + packet["Command"]);
                    var body = Handle(handler, packet["Arguments"]).GetAwaiter().GetResult();
                    response["Success"] = true;
                    response["Body"] = body == null ? JValue.CreateNull() : JToken.FromObject(body);
                }
                catch (Exception ex)
                {
                    var error = ex is AggregateException ? ex.InnerException : ex;
                    response["Success"] = false;
                    response["Message"] = error.Message;
                    Console.Error.WriteLine(error);
                }
                lock (output) output.WriteLine(response.ToString(Formatting.None));
            }
            return 0;
        }

        private static async Task<object> Handle(IRequestHandler handler, JToken arguments)
        {
            var contract = handler.GetType().GetInterfaces()
                .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IRequestHandler<,>));
            var handle = contract.GetMethod("Handle");
            var requestType = contract.GetGenericArguments()[0];
            var requests = arguments is JArray array ? array.ToList() : new List<JToken> { arguments };
            object merged = null;
            foreach (var request in requests)
            {
                var task = (Task)handle.Invoke(handler, new[] { request.ToObject(requestType) });
                await task.ConfigureAwait(false);
                var result = task.GetType().GetProperty("Result").GetValue(task);
                if (merged == null) merged = result;
                else if (merged is IAggregateResponse aggregate && result is IAggregateResponse next) merged = aggregate.Merge(next);
            }
            return merged;
        }
    }
}

/*
 * Each test instance writes a throwaway C# project to a temp folder and deletes it in Dispose. The
 * project has a repository class with three attribute ids and a module that reads one item. The
 * tests start the OmniSharp host through the crash-handling wrapper. One test queries the
 * plug-in's handlers for unused and used items, then stops the server. The other starts the host
 * without arguments, so it exits and the wrapper refuses later requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ranorex.Rox.Client;
using Ranorex.Rox.Shared.Protocol;
using Xunit;

namespace Ranorex.Rox.Tests
{
    /// <summary>
    /// The client sends the repository clean-up's request to the code-intelligence server, which runs the server
    /// plug-in's handler over a small C# project: a repository code file and a module that uses one of its items.
    /// </summary>
    public class RoxServerTests : IDisposable
    {
        /// <summary>
        /// These ids are written into the repository code's attributes and compared with the ids
        /// the server returns.
        /// </summary>
        const string Folder = "11111111-1111-1111-1111-111111111111";
        const string ButtonOK = "22222222-2222-2222-2222-222222222222";
        const string ButtonCancel = "33333333-3333-3333-3333-333333333333";

        /// <summary>
        /// A fresh GUID in "N" form gives every test instance its own folder.
        /// </summary>
        readonly string project = Path.Combine(Path.GetTempPath(), "rox-" + Guid.NewGuid().ToString("N"));
        readonly string repoFile;
        /// <summary>
        /// The host executable and the plug-in assembly are looked up beside the test assembly.
        /// </summary>
        readonly string baseDir = AppDomain.CurrentDomain.BaseDirectory;

        public RoxServerTests()
        {
            Directory.CreateDirectory(project);
            repoFile = Path.Combine(project, "DemoRepository.cs");
            File.WriteAllText(Path.Combine(project, "Demo.csproj"), "<Project Sdk=\"Microsoft.NET.Sdk\" />");
            File.WriteAllText(repoFile, @"using System;
namespace Demo
{
    public class RepositoryFolderAttribute : Attribute { public RepositoryFolderAttribute(string id) { } }
    public class RepositoryItemInfoAttribute : Attribute { public RepositoryItemInfoAttribute(string id) { } }
    public class DemoRepository
    {
        [RepositoryFolder(""" + Folder + @""")]
        public AppFolder App { get { return new AppFolder(); } }
        public class AppFolder
        {
            [RepositoryItemInfo(""" + ButtonOK + @""")]
            public string ButtonOK { get { return ""ok""; } }
            [RepositoryItemInfo(""" + ButtonCancel + @""")]
            public string ButtonCancel { get { return ""cancel""; } }
        }
    }
}");
            // The module reads repo.App.ButtonOK, so the folder and the OK item count as used and
            // only ButtonCancel stays unused.
            File.WriteAllText(Path.Combine(project, "Module.cs"),
                "namespace Demo { public class Module { public string Run(DemoRepository repo) { return repo.App.ButtonOK; } } }");
        }

        public void Dispose()
        {
            Directory.Delete(project, true);
        }

        IOmniServer StartServer(string arguments)
        {
            // The wrapper watches the inner server's exit event.
            var server = new CrashHandlingOmniServer(new OmniServer(Path.Combine(baseDir, "OmniSharp.Host.exe"), arguments));
            server.Start(Path.Combine(project, "Demo.csproj"));
            return server;
        }

        [Fact]
        public async Task ServerFindsTheUnusedItemsOfTheRepositoryAndReportsProgress()
        {
            // The plug-in path is quoted so a base directory with spaces stays one argument.
            var server = StartServer("--plugin \"" + Path.Combine(baseDir, "Ranorex.Rox.Plugin.dll") + "\"");
            try
            {
                var steps = new List<int>();
                // Reports may arrive on other threads, so the list is only touched under its lock.
                var progress = new SynchronousProgress(p => { lock (steps) steps.Add(p.CurValue); });
                var unused = await server.SendRequestAsync<RepoItemsResponse>("/unusedrepoitems",
                    new[] { new GetUnusedRepoItemsRequest(repoFile, progress) });
                Assert.Equal(new[] { Guid.Parse(ButtonCancel) }, unused.RepoItems);
                Assert.Empty(unused.Screenshots);

                var used = await server.SendRequestAsync<RepoItemsResponse>("/usedrepoitems",
                    new GetUsedRepoItemsRequest(repoFile, progress));
                // Both sides are sorted, so the order in which the server returns ids does not
                // matter.
                Assert.Equal(new[] { Folder, ButtonOK }.Select(Guid.Parse).OrderBy(g => g), used.RepoItems.OrderBy(g => g));
                lock (steps) Assert.Contains(8, steps);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public async Task ServerThatExitsIsReportedAndRefusesFurtherRequests()
        {
            var exited = new TaskCompletionSource<OmniServerExitedEventArgs>();
            // TrySetResult keeps a second raise of an exit event from throwing.
            var swapped = new TaskCompletionSource<bool>();
            var process = new OmniServer(Path.Combine(baseDir, "OmniSharp.Host.exe"), "");
            var server = new CrashHandlingOmniServer(process);
            server.OmniServerExited += (s, e) => exited.TrySetResult(e);
            // the wrapper's own handler, subscribed first, reports the exit and then puts its crashed server in place
            process.OmniServerExited += (s, e) => swapped.TrySetResult(true);
            server.Start(Path.Combine(project, "Demo.csproj"));
            // Waits at most 30 seconds; if the delay wins, the Assert.Same below fails instead of
            // the test hanging.
            var crash = await Task.WhenAny(swapped.Task, Task.Delay(30000));
            Assert.Same(swapped.Task, crash);
            // Result is read without awaiting, because the wrapper's handler has already set it by
            // the time swapped completes.
            Assert.StartsWith("OmniSharp server exited unexpectedly: usage:", exited.Task.Result.Error);

            // After the crash, a request fails at once with the exit's usage text instead of
            // reaching a server.
            var refused = await Assert.ThrowsAsync<InvalidOperationException>(() =>
                server.SendRequestAsync<RepoItemsResponse>("/usedrepoitems", new GetUsedRepoItemsRequest(repoFile, new SynchronousProgress(p => { }))));
            Assert.Contains("usage:", refused.Message);
        }

        /// <summary>
        /// Calls the callback directly, unlike Progress&lt;T&gt;, which posts it to a
        /// synchronization context or the thread pool. That way every report is recorded before the
        /// request's task completes and the steps are checked.
        /// </summary>
        sealed class SynchronousProgress : IProgress<RequestProgress>
        {
            readonly Action<RequestProgress> report;
            public SynchronousProgress(Action<RequestProgress> report) { this.report = report; }
            public void Report(RequestProgress value) { report(value); }
        }
    }
}

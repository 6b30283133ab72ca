// Stand-in of the IDE framework's MSBuild engine (ICSharpCode.SharpDevelop, not served): the step an add-in runs for
// each project before MSBuild builds it (e.g. code generation); the build waits until the step reports that it is done.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ICSharpCode.SharpDevelop.Project
{
    public static class MSBuildEngine
    {
        static readonly TimeSpan preBuildTimeout = TimeSpan.FromMinutes(2);

        public static Action<IProject, ProjectBuildOptions, IBuildFeedbackSink> PreBuildHandler { get; set; }

        /// <summary>Runs the pre-build step for each project in turn; its errors go to the results. False when a step failed.</summary>
        public static bool RunPreBuild(IEnumerable<IProject> projects, ProjectBuildOptions options, BuildResults results)
        {
            var handler = PreBuildHandler;
            if (handler == null)
            {
                return true;
            }
            foreach (var project in projects)
            {
                var sink = new FeedbackSink(results);
                handler(project, options, sink);
                var watch = Stopwatch.StartNew();
                while (!sink.Done && watch.Elapsed < preBuildTimeout)
                {
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                if (!sink.Done)
                {
                    results.Errors.Add(new BuildError(project.FileName, "The pre-build step of " + project.Name + " did not finish."));
                    return false;
                }
                if (!sink.Success)
                {
                    return false;
                }
            }
            return true;
        }

        sealed class FeedbackSink : IBuildFeedbackSink
        {
            readonly BuildResults results;

            public FeedbackSink(BuildResults results)
            {
                this.results = results;
            }

            public volatile bool Done;

            public bool Success;

            public void ReportError(BuildError error)
            {
                lock (results)
                {
                    results.Errors.Add(error);
                }
            }

            public void PreBuildDone(bool success)
            {
                Success = success;
                Done = true;
            }
        }
    }
}

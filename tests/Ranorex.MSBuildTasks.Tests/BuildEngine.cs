/*
 * Gives a task run inside a test a build engine that records every warning and error it logs, so
 * the test can check them, while plain messages and custom events are dropped.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.Build.Framework;

namespace Ranorex.MSBuildTasks.Tests
{
    /// <summary>
    /// The build engine a task reports to when a test runs it: keeps the warnings and errors.
    /// </summary>
    internal sealed class BuildEngine : IBuildEngine
    {
        public List<BuildWarningEventArgs> Warnings { get; } = new List<BuildWarningEventArgs>();
        public List<BuildErrorEventArgs> Errors { get; } = new List<BuildErrorEventArgs>();

        public bool ContinueOnError => false;
        public int LineNumberOfTaskNode => 0;
        public int ColumnNumberOfTaskNode => 0;
        public string ProjectFileOfTaskNode => "TestProject.csproj";

        /// <summary>
        /// Building another project always reports failure, so a task under test can't build a
        /// nested project through this engine.
        /// </summary>
        public bool BuildProjectFile(string projectFileName, string[] targetNames, IDictionary globalProperties, IDictionary targetOutputs) => false;
        public void LogCustomEvent(CustomBuildEventArgs e) { }
        public void LogErrorEvent(BuildErrorEventArgs e) => Errors.Add(e);
        public void LogMessageEvent(BuildMessageEventArgs e) { }
        public void LogWarningEvent(BuildWarningEventArgs e) => Warnings.Add(e);
    }
}

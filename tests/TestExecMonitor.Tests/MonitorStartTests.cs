using System.IO;
using System.Reflection;
using Ranorex.Core;
using Xunit;
using static Ranorex.Core.Controls.TestProgressProvider;

namespace TestExecMonitor.Tests
{
    /// <summary>
    /// The core starts the test monitor by its program name with "&lt;parent process id&gt; &lt;mode&gt;"; the monitor
    /// (WPF, not run here) reads its start with the same rule.
    /// </summary>
    public class MonitorStartTests
    {
        [Fact]
        public void CoreFindsTheMonitorProgramByName()
        {
            var path = Paths.GetTestExecMonitorPath();

            Assert.True(File.Exists(path), path);
            Assert.Equal("TestExecMonitor", AssemblyName.GetAssemblyName(path).Name);
        }

        [Fact]
        public void MonitorReadsTheArgumentsTheCoreWrites()
        {
            // as StartTestProgressProvider writes them
            var suite = new ProviderParams(4711, ProgressMode.TestSuite);
            Assert.True(ProviderParams.TryCreateParamsFromArgs(
                $"{suite.ParentProcessId} {suite.Mode}".Split(' '), out var read));
            Assert.Equal(4711, read.ParentProcessId);
            Assert.Equal(ProgressMode.TestSuite, read.Mode);

            Assert.True(ProviderParams.TryCreateParamsFromArgs(new[] { "4711", $"{ProgressMode.Module}" }, out read));
            Assert.Equal(ProgressMode.Module, read.Mode);
        }

        [Fact]
        public void StartWithoutAProcessIdIsRefused()
        {
            // the monitor then exits with code 1
            Assert.False(ProviderParams.TryCreateParamsFromArgs(new string[0], out _));
            Assert.False(ProviderParams.TryCreateParamsFromArgs(new[] { "TestSuite", "4711" }, out _));
        }
    }
}

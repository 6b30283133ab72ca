/*
 * Parses a command line with one /rf: parameter and three plain arguments. The one-character last
 * argument "b" must be kept and the parameter left out of Arguments.
 */
using Xunit;

namespace Ranorex.Core.Tests
{
    public class CommandLineTests
    {
        [Fact]
        public void OneCharacterLastArgumentIsKept()
        {
            var commandLine = new CommandLine("Test.exe /rf:report.rxlog a b");

            Assert.Equal(new[] { "Test.exe", "a", "b" }, commandLine.Arguments);
            Assert.Equal("report.rxlog", commandLine.Parameters["rf"]);
        }
    }
}

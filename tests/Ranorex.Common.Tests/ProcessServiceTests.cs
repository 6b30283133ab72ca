/*
 * Checks that the process returned by StartAsync has already exited and carries the shell's exit
 * code of 3.
 */
using System.Threading.Tasks;
using Ranorex.Common.Process;
using Xunit;

namespace Ranorex.Common.Tests
{
	public class ProcessServiceTests
	{
		[Fact]
		public async Task StartAsyncHandsBackTheExitedProcessWithItsExitCode()
		{
			var process = await new ProcessService().StartAsync("/bin/sh", "-c \"exit 3\"");

			Assert.True(process.HasExited);
			Assert.Equal(3, process.ExitCode);
		}
	}
}

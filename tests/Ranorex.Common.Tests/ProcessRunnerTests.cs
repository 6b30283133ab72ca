/*
 * Checks that a short run past its timeout throws TimeoutException and that the child process is
 * ended rather than left to finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ranorex.Common.Process;
using Xunit;

namespace Ranorex.Common.Tests
{
	public class ProcessRunnerTests
	{
		[Fact]
		public void ShortRunPastItsTimeoutEndsTheProcess()
		{
			var marker = Path.Combine(Path.GetTempPath(), "runner-" + Guid.NewGuid().ToString("N"));
			using (var runner = new ProcessRunner("/bin/sh", "-c \"sleep 2; touch '" + marker + "'\""))
			{
				Assert.Throws<TimeoutException>(() => runner.RunShortProcess(false, TimeSpan.FromMilliseconds(500), new List<string>()));
			}

			// The shell would create the marker after two seconds, so waiting three shows it never
			// got there.
			Thread.Sleep(3000);
			Assert.False(File.Exists(marker));
		}
	}
}

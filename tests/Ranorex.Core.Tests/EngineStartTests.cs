using System;
using System.Diagnostics;
using System.IO;
using Ranorex.Core;
using Xunit;

namespace Ranorex.Core.Tests
{
    using Path = System.IO.Path;

    public class EngineStartTests
    {
        [Fact]
        public void EngineStartReachesTheLicensingSystemWhichRefusesUnsignedAssemblies()
        {
            // the static constructor asks the Windows host first (SetProcessDPIAware), then initialises licensing
            var e = Assert.Throws<TypeInitializationException>(
                () => ElementEngine.WaitForValidLicense(Duration.Zero, Duration.Zero));

            Assert.IsType<InvalidOperationException>(e.InnerException);
            Assert.Equal("LicensingSystem: clock tampered.", e.InnerException.Message);
        }

        [Fact]
        public void TestExecutableRunsItsSuiteUpToTheLicenceRefusal()
        {
            var dir = Path.GetDirectoryName(typeof(EngineStartTests).Assembly.Location);
            var exe = Path.Combine(dir, "SampleTestSuite.exe");
            var onMono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(onMono ? "mono" : exe, onMono ? "SampleTestSuite.exe" : "")
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };

            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                // the run got past the test-suite file and its test sequence (services of the core registered)
                // to the element engine, whose licensing system refuses
                Assert.Contains("[Failure][TestSuite]", output);
                Assert.Contains("LicensingSystem: clock tampered.", output);
                Assert.NotEqual(0, process.ExitCode);
            }
        }
    }
}

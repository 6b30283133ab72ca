/*
 * Checks how the service picks the executable for a suite file in a fresh temporary folder. It
 * takes the exe named after the suite when present, else the only exe there, else the path the
 * suite's own exe would have, even though no file exists there.
 */
using System;
using System.IO;
using Ranorex.Controls.Dialogs.Models.ChooseTestExecutable;
using Xunit;

namespace Ranorex.Controls.Tests
{
    using Path = System.IO.Path;

    /// <summary>
    /// The test-suite runner starts the executable that the service finds for the suite it shows.
    /// </summary>
    public class ChooseTestExecutableTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rxtst-" + Guid.NewGuid().ToString("N"));

        public ChooseTestExecutableTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void FindsTheSuitesOwnExecutableElseTheOnlyOneElseNamesTheMissingOne()
        {
            var suite = Path.Combine(dir, "Suite.rxtst");
            File.WriteAllText(suite, "<testsuite />");

            // With no exe in the folder a path is still returned, built from the suite name with
            // ".exe".
            var missing = ChooseTestExecutableService.FindForTestSuite(suite, null);
            Assert.Equal(Path.Combine(dir, "Suite.exe"), missing.Value.Value);
            Assert.False(File.Exists(missing.Value.Value));

            File.WriteAllText(Path.Combine(dir, "Other.exe"), "");
            // A single exe of another name is taken while the suite's own is absent.
            Assert.Equal(Path.Combine(dir, "Other.exe"), ChooseTestExecutableService.FindForTestSuite(suite, null).Value.Value);

            File.WriteAllText(Path.Combine(dir, "Suite.exe"), "");
            // Once the suite's own exe exists it wins over the other one.
            Assert.Equal(Path.Combine(dir, "Suite.exe"), ChooseTestExecutableService.FindForTestSuite(suite, null).Value.Value);
        }
    }
}

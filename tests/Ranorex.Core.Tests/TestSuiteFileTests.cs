/*
 * Loads, edits and saves test suite files in a temporary folder, then reloads them to check that
 * the edits survive. Two tests start from a copy of the deployed Plain.rxtst and change the Login
 * test case's parameter or comment. The third test saves a suite built in memory to a stream it
 * opens itself.
 */
using System;
using System.IO;
using System.Linq;
using Ranorex.Core.Testing;
using Xunit;

namespace Ranorex.Core.Tests
{
    using Path = System.IO.Path;

    public class TestSuiteFileTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rxtst-" + Guid.NewGuid().ToString("N"));

        public TestSuiteFileTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Finds the one test case named Login among all entries; Single fails if there is none or
        /// more than one.
        /// </summary>
        private static TestCaseNode Login(TestSuite suite)
        {
            return suite.GetAllTestSuiteEntries().OfType<TestCaseNode>().Single(e => e.Name == "Login");
        }

        [Fact]
        public void LoadedSuiteSavesChangesBackToItsFile()
        {
            var file = Path.Combine(dir, "Plain.rxtst");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Files", "Plain.rxtst"), file);

            var suite = TestSuite.CreateFromFile(file);
            Assert.Equal("Plain", suite.Name);
            Assert.Equal("alice", Login(suite).Parameters["User"]);

            Login(suite).Parameters["User"] = "bob";
            // Changing a parameter through the dictionary marks the suite dirty, and a successful
            // save clears the flag again.
            Assert.True(suite.IsDirty);
            // With a null stream, the suite writes to the file it was loaded from and returns that
            // path.
            Assert.Equal(file, suite.SaveToFile(null, false));
            Assert.False(suite.IsDirty);

            var reloaded = TestSuite.CreateFromFile(file);
            Assert.Equal("bob", Login(reloaded).Parameters["User"]);
            // The reloaded test case's parent must be the suite's top entry object itself, not an
            // equal copy.
            Assert.Same(reloaded.TestSuiteEntry, Login(reloaded).Parent);
        }

        [Fact]
        public void CommentWithCDataEndIsLoadedAgain()
        {
            var file = Path.Combine(dir, "Plain.rxtst");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Files", "Plain.rxtst"), file);

            var suite = TestSuite.CreateFromFile(file);
            // The text contains ']]>', which ends a CDATA section, so it cannot be written inside
            // a single CDATA section unchanged.
            Login(suite).Comment = "Checks that items[ids[0]]> 0";
            suite.SaveToFile(null, false);

            Assert.Equal("Checks that items[ids[0]]> 0", Login(TestSuite.CreateFromFile(file)).Comment);
        }

        [Fact]
        public void NewSuiteSavedByTheEditorOpensAgain()
        {
            // the editor creates a suite in memory and saves it to the stream of the chosen file
            var file = Path.Combine(dir, "Fresh.rxtst");
            var suite = new TestSuite("Fresh");
            using (var stream = File.Create(file))
            {
                // FileName is set before the save, because the stream alone carries no file name.
                suite.FileName = file;
                suite.SaveToFile(stream, false);
            }

            var reloaded = TestSuite.CreateFromFile(file);
            Assert.Equal("Fresh", reloaded.Name);
            // A new suite's default report format string must come back unchanged.
            Assert.Equal(suite.ReportSettings.ReportFormatString, reloaded.ReportSettings.ReportFormatString);
            // A new suite, once saved and reopened, has a run configuration named Default
            // selected.
            Assert.Equal("Default", reloaded.SelectedRunConfig.Name);
        }
    }
}

/*
 * Runs the two-case suite from SuiteRun past the licence check into a temporary folder, then loads
 * the run's data file and checks the activity tree. The suite and Checkout fail, Login succeeds
 * with its parameter bound, and Checkout has one child activity per data row.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ranorex.Core.Testing;
using Xunit;

namespace Ranorex.Core.Tests
{
    using Path = System.IO.Path;

    public class SuiteRunTests : IDisposable
    {
        /// <summary>
        /// No constructor creates the folder; the run writes its report files into it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rxrun-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static string Result(XElement activity) => (string)activity.Attribute("result");

        [Fact]
        public void RunsTheSuitesTestCasesAndReportsEachResult()
        {
            // false asks for a single combined PDF instead of one per test case. The overall
            // result is Failed because one Checkout iteration fails.
            Assert.Equal(TestResult.Failed, SuiteRun.RunBehindTheLicenceCheck(typeof(SuiteRunTests), dir, false));

            var data = XDocument.Load(Path.Combine(dir, "Shop.rxlog.data"));
            var suite = data.Descendants("activity").Single(a => (string)a.Attribute("type") == "test-suite");
            Assert.Equal("Failed", Result(suite));
            var testCases = suite.Elements("activity").ToDictionary(a => (string)a.Attribute("displayName"));
            // Activities are keyed by display name, and the keys must be exactly Login and then
            // Checkout.
            Assert.Equal(new[] { "Login", "Checkout" }, testCases.Keys);

            // the test case's parameter reached the module variable bound to it
            var login = testCases["Login"];
            Assert.Equal("Success", Result(login));
            var binding = login.Descendants("varbinding").Single();
            // The binding's name and value are joined, so one assert checks both halves.
            Assert.Equal("User=alice", (string)binding.Attribute("name") + "=" + (string)binding.Attribute("value"));
            Assert.Contains(login.Descendants("message"), m => m.Value.Trim() == "Logged in as alice");

            // one iteration per row of the data source; the second fails with the module's message
            var checkout = testCases["Checkout"];
            Assert.Equal("Failed", Result(checkout));
            // The rows are 42 and 41: the first matches the expected 42, and the second does not.
            Assert.Equal(new[] { "Success", "Failed" }, checkout.Elements("activity").Select(Result));
            // This is the module's format string filled with the row value 41 as {0} and the
            // expected 42 as {1}.
            Assert.Equal("Total was 41 instead of 42", checkout.Descendants("errormessage").Single().Value.Trim());
        }
    }
}

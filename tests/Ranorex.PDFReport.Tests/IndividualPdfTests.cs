/*
 * Runs a suite with a passing login and a failing checkout test case, then reads back the separate
 * PDF written for each test case. Text concatenates the text of every page so each file can be
 * searched for its own steps and messages. Each file must hold its own test case's steps and none
 * of the other's.
 */
using System;
using System.IO;
using System.Linq;
using Ranorex.Core.Testing;
using Ranorex.Core.Tests;
using UglyToad.PdfPig;
using Xunit;

namespace Ranorex.PDFReport.Tests
{
    using Path = System.IO.Path;

    public class IndividualPdfTests : IDisposable
    {
        /// <summary>
        /// A new folder name per test instance; Dispose deletes it with everything the run wrote.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rxpdf-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static string Text(string pdf)
        {
            using (var document = PdfDocument.Open(pdf))
            {
                // the words are placed one by one: compared without their spaces
                return string.Concat(document.GetPages().Select(p => p.Text)).Replace(" ", string.Empty);
            }
        }

        [Fact]
        public void EachTestCaseOfTheRunGetsItsOwnPdf()
        {
            // The checkout's failing total makes the whole run end as Failed.
            Assert.Equal(TestResult.Failed, SuiteRun.RunBehindTheLicenceCheck(typeof(IndividualPdfTests), dir, true));

            // named <report>_<test case>_<index> in the settings' PDF folder
            var folder = Path.Combine(dir, "SingleReportPDF");
            // Names are sorted, so Checkout_1 comes before Login_0 even though its index is
            // higher.
            Assert.Equal(new[] { "Shop_Checkout_1.pdf", "Shop_Login_0.pdf" },
                Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));

            var login = Text(Path.Combine(folder, "Shop_Login_0.pdf"));
            Assert.Contains("EnterUser", login);
            Assert.Contains("Loggedinasalice", login);
            // The login PDF must contain nothing of the checkout test case, neither its name nor
            // its total.
            Assert.DoesNotContain("Checkout", login);
            Assert.DoesNotContain("Total", login);

            var checkout = Text(Path.Combine(folder, "Shop_Checkout_1.pdf"));
            Assert.Contains("CheckTotal", checkout);
            Assert.Contains("Totalwas41insteadof42", checkout);
            // Likewise the checkout PDF must hold nothing of the login, not even the user name.
            Assert.DoesNotContain("Login", checkout);
            Assert.DoesNotContain("alice", checkout);
        }
    }
}

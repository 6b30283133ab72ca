/*
 * Writes a small report by hand through the reporting API and converts the saved report into a
 * PDF, then checks the PDF text. The report is set up after the core is started, its suite, test
 * case and module are opened and closed in nested order, and it is saved before the conversion
 * runs. The text of all pages is joined and its spaces removed before the names and the failure
 * message are searched.
 */
using System;
using System.IO;
using System.Linq;
using Ranorex.Core.Reporting;
using UglyToad.PdfPig;
using Xunit;

namespace Ranorex.PDFReport.Tests
{
    using Path = System.IO.Path;

    public class PdfReportTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rxpdf-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TheEngineRegisteredAtStartConvertsTheRunsReportIntoAPdf()
        {
            // The core is set up before the report, since the reporting calls below rely on it.
            Bootstrapper.SetupCore();
            // tracing screenshots off: they capture the screen through the engine, which the licence check stops here
            TestReport.Setup(ReportLevel.Info, Path.Combine(dir, "PdfRun.rxlog"), false, false, Duration.Zero);
            // Begin and End calls are nested and balanced: suite, then test case, then module, and
            // closed in reverse order.
            TestReport.BeginTestSuite("InvoiceSuite");
            TestReport.BeginTestCaseContainer("CreateInvoice");
            TestReport.BeginTestModule("OpenInvoiceDialog");
            Report.Info("Step", "Invoice dialog opened");
            Report.Failure("Validation", "Total was 41 instead of 42");
            TestReport.EndTestModule();
            TestReport.EndTestCaseContainer();
            TestReport.EndTestSuite();
            // The report must be saved before the conversion, which reads the saved run.
            TestReport.SaveReport();

            // Converts the run just saved; the resulting PDF lands under the test folder.
            new Ranorex.Core.Reporting.PdfHandler(null).CreatePdf();

            // Single fails if the conversion produced no PDF or more than one anywhere under the
            // folder.
            var pdf = Directory.GetFiles(dir, "*.pdf", SearchOption.AllDirectories).Single();
            using (var document = PdfDocument.Open(pdf))
            {
                // the words are placed one by one: compared without their spaces
                var text = string.Concat(document.GetPages().Select(p => p.Text)).Replace(" ", string.Empty);
                Assert.Contains("InvoiceSuite", text);
                Assert.Contains("CreateInvoice", text);
                Assert.Contains("OpenInvoiceDialog", text);
                Assert.Contains("Totalwas41insteadof42", text);
            }
        }
    }
}

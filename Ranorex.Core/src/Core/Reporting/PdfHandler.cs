using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Ranorex.Core.Reporting.Activities.Interfaces;
using Ranorex.Core.Testing;

namespace Ranorex.Core.Reporting
{
    /// <summary>
    /// Converts the report of a test suite run to PDF (one consolidated PDF, or one PDF per test case or
    /// smart folder). The conversion is done by the PDF report engine that registers an
    /// <see cref="IPdfCreator"/> in the service locator; without one the conversion is skipped with a warning.
    /// </summary>
    internal sealed class PdfHandler
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly TestSuite testSuite;

        public PdfHandler(TestSuite testSuite)
        {
            this.testSuite = testSuite;
        }

        /// <summary>Gets the test cases to convert to individual PDFs: target path by test case id.</summary>
        public IDictionary<string, string> TestCasenamesAndIds { get; } = new Dictionary<string, string>();

        /// <summary>Gets the smart folders to convert to individual PDFs: target path by smart folder id.</summary>
        public IDictionary<string, string> SmartfolderTestnamesAndIds { get; } = new Dictionary<string, string>();

        /// <summary>Creates one PDF of the whole report.</summary>
        public void CreatePdf()
        {
            var creator = GetCreator();
            if (creator == null)
                return;
            creator.CreatePdf();
        }

        /// <summary>
        /// Registers the PDF path for a test case (or smart folder) in <paramref name="directory"/> below the report folder.
        /// </summary>
        public void CreateIndividualPdfReportPath(string reportName, string id, string directory, bool isSmartFolder)
        {
            if (string.IsNullOrEmpty(id))
                return;
            var env = TestReport.ReportEnvironment;
            var baseDir = env?.ReportFileDirectory ?? string.Empty;
            var path = System.IO.Path.Combine(System.IO.Path.Combine(baseDir, directory ?? string.Empty), MakeFileName(reportName) + ".pdf");
            if (isSmartFolder)
                SmartfolderTestnamesAndIds[id] = path;
            else
                TestCasenamesAndIds[id] = path;
        }

        /// <summary>Creates the individual PDFs registered with <see cref="CreateIndividualPdfReportPath"/>.</summary>
        public void ConvertReportToIndividualPDF()
        {
            var creator = GetCreator();
            if (creator == null)
                return;
            foreach (var entry in TestCasenamesAndIds.Concat(SmartfolderTestnamesAndIds))
                creator.CreateIndividualPdf(entry.Key, entry.Value);
        }

        private IPdfCreator GetCreator()
        {
            IPdfCreator creator = null;
            try
            {
                creator = Ranorex.Libs.LightInject.ServiceFactoryExtensions.TryGetInstance<IPdfCreator>(Ranorex.Libs.Services.Locator);
            }
            catch (Exception ex)
            {
                logger.Debug(ex, "Looking up the PDF report engine failed.");
            }
            if (creator == null)
                logger.Warn("No PDF report engine is available; the PDF report of test suite '" + testSuite?.Name + "' is not created.");
            return creator;
        }

        private static string MakeFileName(string name)
        {
            var result = name ?? "report";
            foreach (var c in System.IO.Path.GetInvalidFileNameChars())
                result = result.Replace(c, '_');
            return result;
        }
    }
}

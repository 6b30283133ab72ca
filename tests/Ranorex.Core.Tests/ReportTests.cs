/*
 * Writes a report at Info level into a fresh temporary folder, then reads the resulting file as
 * text to check which messages it holds, its header attributes and how it ends.
 */
using System;
using System.IO;
using Xunit;

namespace Ranorex.Core.Tests
{
    using Path = System.IO.Path;

    public class ReportTests : IDisposable
    {
        /// <summary>
        /// Each instance gets a unique folder name. This class never creates the folder, so the
        /// report setup must create it before the log can be written.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rxlog-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void XmlReportHoldsTheMessagesAtOrAboveTheMinimumLevel()
        {
            var file = Path.Combine(dir, "Run.rxlog");
            Report.Setup(ReportLevel.Info, file, false);
            Report.Info("Greeting", "hello report");
            Report.Warn("careful");
            // Debug is below the Info minimum, so this text must not reach the file.
            Report.Debug("hidden");
            Report.End();

            var log = File.ReadAllText(file);
            // Only the shape of the header is checked. The title may be empty, the versions may be
            // any non-empty text, and the OS version must end with the bitness.
            Assert.Matches("<log title=\"[^\"]*\" rxversion=\"[^\"]+\" osversion=\"[^\"]+ (32|64)bit\"", log);
            Assert.Contains("level=\"INFO\" category=\"Greeting\"", log);
            Assert.Contains("<![CDATA[hello report]]>", log);
            Assert.Contains("level=\"WARN\"", log);
            Assert.DoesNotContain("hidden", log);
            // The file must end with the closing tag and a CRLF, which shows End() closed the
            // document.
            Assert.EndsWith("</log>\r\n", log);
            // The stylesheet is written beside the log file.
            Assert.True(File.Exists(Path.Combine(dir, "RanorexReport.xsl")));
        }
    }
}

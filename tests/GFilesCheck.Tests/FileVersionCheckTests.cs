/*
 * Tests the checker's version count against real files beside the test binary. It returns zero
 * when every listed file has the expected product version, adds one for each file that differs or
 * does not exist, and returns -1 for a null list. The last test drives the interactive check with
 * scripted console input and reads its report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace GFilesCheck.Tests
{
    public class FileVersionCheckTests
    {
        // a product folder as the checker finds it: the helper library, built with its product version
        private readonly string library = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FensaVio.dll");

        [Fact]
        public void FilesOfTheExpectedVersionPass()
        {
            var version = FileVersionInfo.GetVersionInfo(library).ProductVersion;

            Assert.Equal(0, new GFilesCheckHelper().CheckFilesForVersion(new List<string> { library }, version));
        }

        [Fact]
        public void EveryFileOfAnotherVersionOrMissingCounts()
        {
            var missing = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Missing.dll");

            Assert.Equal(2, new GFilesCheckHelper().CheckFilesForVersion(new List<string> { library, missing }, "9.9.9.9"));
        }

        [Fact]
        public void NoFileListIsReportedAsMinusOne()
        {
            Assert.Equal(-1, new GFilesCheckHelper().CheckFilesForVersion(null, "1.0.0"));
        }

        [Fact]
        public void AFreeProductWithoutFolderDoesNotPass()
        {
            // answers: free product, its name, its version, no folder (asked twice), Enter to go on
            var output = new StringWriter();
            // Console streams are process-wide, so both are saved here and restored in finally
            // even if the check throws.
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            Console.SetIn(new StringReader("99\nFensaVio\n1.0.0.0\n\n\n\n"));
            Console.SetOut(output);
            try
            {
                new GFilesCheckHelper().StartCheck();
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }

            Assert.Contains(Environment.NewLine + "1 files did not match the expected version", output.ToString());
        }
    }
}

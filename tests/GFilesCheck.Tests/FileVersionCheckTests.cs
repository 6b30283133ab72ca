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
    }
}

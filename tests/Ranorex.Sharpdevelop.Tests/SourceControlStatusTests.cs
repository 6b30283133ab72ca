using System.IO;
using ICSharpCode.SharpDevelop.SourceControl;
using Ranorex.Addins;
using Xunit;

namespace Ranorex.Sharpdevelop.Tests
{
    /// <summary>
    /// The status the add-in's source-control provider gives a file from the provider's status bits.
    /// </summary>
    public class SourceControlStatusTests
    {
        [Fact]
        public void AControlledFileThatExistsIsNormal()
        {
            var file = Path.GetTempFileName();
            try
            {
                var status = new SCCFileStatus(file, SCCAPI.SccStatus.SCC_STATUS_CONTROLLED);

                Assert.Equal(StatusKind.Normal, status.FileState);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}

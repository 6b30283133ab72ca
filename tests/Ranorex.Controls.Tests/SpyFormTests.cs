using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Ranorex.Controls.Tests
{
    /// <summary>
    /// The Spy's window opening a snapshot file. (A real snapshot's elements need the element engine, which
    /// stops at the licence check here; the reader's own error path runs before it.)
    /// </summary>
    public class SpyFormTests
    {
        [Fact]
        public void FileThatIsNoSnapshotLeavesTheTreeEmptyAndSaysSo()
        {
            using (var spy = new SpyForm())
            {
                spy.OpenSnapshot(Path.Combine("Files", "Plain.rxrep"));
                Assert.Null(spy.ElementTree.CurrentRoot);
                Assert.Contains("Failed to create snapshot", spy.StatusText);
            }
        }
    }
}

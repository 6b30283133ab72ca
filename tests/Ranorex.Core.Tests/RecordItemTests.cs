/*
 * Clones a disabled delay item and checks that the copy keeps both its Enabled flag and its
 * comment.
 */
using Ranorex.Core.Recorder;
using Xunit;

namespace Ranorex.Core.Tests
{
    public class RecordItemTests
    {
        [Fact]
        public void CloneOfDisabledActionStaysDisabled()
        {
            var delay = new ExplicitDelayRecordItem(new Duration(500), "wait", null);
            delay.Enabled = false;

            var clone = delay.Clone();

            Assert.False(clone.Enabled);
            Assert.Equal("wait", clone.Comment);
        }
    }
}

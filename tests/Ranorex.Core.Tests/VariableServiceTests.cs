/*
 * Opens two nested variable contexts on one service, disposes the inner one twice, and checks that
 * the snapshot still holds the outer context's variable but not the inner one's.
 */
using Ranorex.Common.Types;
using Ranorex.Core.Reporting;
using Ranorex.Core.Variables;
using Xunit;

namespace Ranorex.Core.Tests
{
    public class VariableServiceTests
    {
        [Fact]
        public void ContextDisposedTwiceLeavesTheOtherContexts()
        {
            var service = new VariableService(ActivityStack.Instance);
            var outer = service.CreateContext(new Name("Outer"));
            outer.AddWithValue(new CIName("Kept"), "yes");
            var inner = service.CreateContext(new Name("Inner"));
            inner.AddWithValue(new CIName("Gone"), "no");

            inner.Dispose();
            // The second Dispose must not remove another context, such as the outer one.
            inner.Dispose();

            var vars = service.GetSnapshot().Vars;
            Assert.Equal("yes", vars[new CIName("Kept")]);
            Assert.False(vars.ContainsKey(new CIName("Gone")));
            // MachineName is present although this test never adds it, so the snapshot also
            // includes variables that the service supplies itself.
            Assert.True(vars.ContainsKey(new CIName("MachineName")));
        }
    }
}

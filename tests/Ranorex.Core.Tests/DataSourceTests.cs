using Ranorex.Core.Data;
using Xunit;

namespace Ranorex.Core.Tests
{
    public class DataSourceTests
    {
        [Fact]
        public void StoreAfterOnlyTheColumnsWereLoadedKeepsTheRows()
        {
            var connector = new SimpleDataConnector("data", new[] { "Name" }, new[] { new[] { "a" }, new[] { "b" } });
            var cache = new DataCache(connector);
            Assert.Single(cache.Columns);

            cache.Store();
            cache.ClearCache();
            cache.Store();

            Assert.Equal(2, new DataCache(connector).Rows.Count);
        }
    }
}

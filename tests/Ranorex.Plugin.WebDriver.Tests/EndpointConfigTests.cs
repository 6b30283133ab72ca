/*
 * GetAsDictionary must turn the JSON capabilities into nested values, with the
 * "goog:chromeOptions" object as an IDictionary<string, object> and its "args" array as an
 * enumerable of its strings in order.
 */
using System.Collections.Generic;
using Ranorex.Plugin.Integrate;
using Xunit;

namespace Ranorex.Plugin.WebDriver.Tests
{
    /// <summary>
    /// An endpoint configuration's capabilities, as the endpoint hands them to a new session.
    /// </summary>
    public class EndpointConfigTests
    {
        [Fact]
        public void CapabilitiesWithAnArrayAreKept()
        {
            var config = new EndpointConfig
            {
                Name = "chrome",
                Json = "{ \"browserName\": \"chrome\", \"goog:chromeOptions\": { \"args\": [ \"--headless\", \"--window-size=800,600\" ] } }"
            };

            var capabilities = config.GetAsDictionary();

            Assert.Equal("chrome", capabilities["browserName"]);
            var options = Assert.IsAssignableFrom<IDictionary<string, object>>(capabilities["goog:chromeOptions"]);
            // Assert.Equal compares the sequences element by element, so order counts too.
            Assert.Equal(new object[] { "--headless", "--window-size=800,600" }, Assert.IsAssignableFrom<IEnumerable<object>>(options["args"]));
        }
    }
}

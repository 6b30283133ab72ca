using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter of a WebDriver endpoint (capability "WebDriver").
    /// </summary>
    public class WebDriver : Adapter
    {
        protected WebDriver() : base() {}

        public WebDriver(Element element) : base(element) {}

        protected override string[] RequiredCapabilities { get { return new string[] { "webdriver" }; } }
    }
}

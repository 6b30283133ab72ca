using Ranorex.Core;

namespace Ranorex
{
    /// <summary>
    /// Adapter of a document opened through a WebDriver endpoint (capability "WebDriverDocument").
    /// </summary>
    public class WebDriverDocument : Adapter
    {
        protected WebDriverDocument() : base() {}

        public WebDriverDocument(Element element) : base(element) {}

        protected override string[] RequiredCapabilities { get { return new string[] { "webdriverdocument" }; } }
    }
}

using System;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Plugin.Integrate.Flavor;

namespace Ranorex.Plugin.Controls
{
    /// <summary>
    /// The arguments of the endpoint's start-browser action: the browser and the url (offered from the page history).
    /// </summary>
    internal sealed class StartBrowserActionsControl : UserControl, IActionArgumentsControl
    {
        private readonly System.Windows.Forms.ComboBox browser = new System.Windows.Forms.ComboBox { Dock = DockStyle.Top };
        private readonly System.Windows.Forms.ComboBox url = new System.Windows.Forms.ComboBox { Dock = DockStyle.Top };

        public StartBrowserActionsControl(WebPageHistory history)
        {
            browser.Items.AddRange(new object[] { "Chrome", "Edge", "Firefox", "InternetExplorer", "Safari" });
            url.Items.AddRange(history.Get().Select(page => (object)page.Value).ToArray());
            browser.TextChanged += (s, e) => ArgumentsValidChanged?.Invoke(this, EventArgs.Empty);
            url.TextChanged += (s, e) => ArgumentsValidChanged?.Invoke(this, EventArgs.Empty);
            Controls.Add(url);
            Controls.Add(browser);
            Height = browser.Height + url.Height;
        }

        public event EventHandler<EventArgs> ArgumentsValidChanged;

        public bool ArgumentsValid => browser.Text.Trim().Length > 0 && url.Text.Trim().Length > 0;

        public object GetArgValue(ActionDescriptor.Argument argDescriptor)
        {
            if (argDescriptor.Name == WebDriverEndpointFlavorElement.StartBrowserAction.ArgBrowser)
                return browser.Text.Trim();
            if (argDescriptor.Name == WebDriverEndpointFlavorElement.StartBrowserAction.ArgUrl)
                return url.Text.Trim();
            return null;
        }
    }
}

/*
 * Extends the core endpoint contracts with the plug-in's view of an endpoint: a Name-typed display
 * name that hides the inherited one, its open browsers, starting a browser at a URL with options,
 * DevTools access, an update attempt and an event for configuration changes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Core.Remote;
using Ranorex.Libs;
using Ranorex.Core.Remoting.Web;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// The plug-in's WebDriver endpoint: its browsers and their updates.
    /// </summary>
    internal interface IWebDriverEndpoint : IEndpoint, Ranorex.Core.IWebDriverEndpoint
    {
        event EventHandler ActiveConfigChanged;

        new Name DisplayName { get; }
        IEnumerable<IBrowser> Browsers { get; }

        IBrowser StartBrowser(Name browserName, string url, OpenBrowserOptions options = new OpenBrowserOptions());
        IDevToolsSession GetDevToolsSession();
        void TryUpdate();
    }
}

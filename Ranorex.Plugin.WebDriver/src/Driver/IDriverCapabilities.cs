using System.Collections.Generic;
using Ranorex.Common.Types;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// The capabilities a driver session returned.
    /// </summary>
    internal interface IDriverCapabilities
    {
        Name BrowserName { get; }
        string BrowserVersion { get; }
        IDictionary<string, object> All { get; }
    }
}

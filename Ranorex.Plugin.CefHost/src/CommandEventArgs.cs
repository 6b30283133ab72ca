using System;
using Newtonsoft.Json.Linq;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// A notification of the debug protocol: its method and parameters.
    /// </summary>
    internal sealed class CommandEventArgs : EventArgs
    {
        public string Method { get; set; }
        public JObject Parameters { get; set; }
    }
}

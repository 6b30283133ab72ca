using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using WebSocketSharp;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// The debugging connection of one tab: commands out, responses and notifications in.
    /// </summary>
    internal interface ITabConnection : IDisposable
    {
        event EventHandler<CommandEventArgs> CommandReceived;

        bool IsAlive { get; }
        WebSocketState State { get; }

        Task<CefResult<JObject>> Send(string method, params object[] parameters);
        CefResult<CefUnit> Connect();
    }
}

/*
 * Abstracts the websocket-sharp client, so a tab connection sees only its events, its state, and
 * its Connect, Send and Close calls.
 */
using System;
using WebSocketSharp;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// The client websocket of one tab's debugging connection.
    /// </summary>
    internal interface IWebSocket
    {
        event EventHandler<MessageEventArgs> OnMessage;
        event EventHandler OnOpen;
        event EventHandler<ErrorEventArgs> OnError;
        event EventHandler<CloseEventArgs> OnClose;

        bool IsAlive { get; }
        WebSocketState ReadyState { get; }

        void Connect();
        void Send(string data);
        void Close();
    }
}

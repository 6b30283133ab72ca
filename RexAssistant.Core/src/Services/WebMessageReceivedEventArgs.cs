/*
 * Event arguments that carry a received web message as its raw JSON string.
 */
using System;

namespace RexAssistant.Core.Services
{
    public sealed class WebMessageReceivedEventArgs : EventArgs
    {
        public string Json { get; }

        public WebMessageReceivedEventArgs(string json)
        {
            Json = json;
        }
    }
}

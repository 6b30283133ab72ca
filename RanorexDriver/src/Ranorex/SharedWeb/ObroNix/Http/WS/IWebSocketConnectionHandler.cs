/*
 * Declares a WebSocket handler contract: a check whether to accept a connection, given its
 * request, origin, host and URI, then an asynchronous method that serves it.
 */
using System.Threading.Tasks;

namespace Ranorex.SharedWeb.ObroNix.Http.WS
{
    public interface IWebSocketConnectionHandler
    {
        bool CanAccept(WebSocketConnection connection, HttpRequest request, string origin, string host, string uri);
        
        Task Handle(WebSocketConnection connection);
    }
}

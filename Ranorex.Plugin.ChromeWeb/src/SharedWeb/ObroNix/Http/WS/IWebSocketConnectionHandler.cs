using System.Threading.Tasks;

namespace Ranorex.SharedWeb.ObroNix.Http.WS
{
	/// <summary>
	/// Implemented by all WebSocket Connection request handlers
	/// </summary>
	public interface IWebSocketConnectionHandler
	{
		bool CanAccept(WebSocketConnection connection, HttpRequest request, string origin, string host, string uri);
		Task Handle(WebSocketConnection connection);
	}//class
}//nms

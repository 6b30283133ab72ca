using System.Threading.Tasks;
using Ranorex.SharedWeb.ObroNix.Http;

namespace Ranorex.SharedWeb.ObroNix.Http.WS
{
	/// <summary>
	/// Defines a plug-in which allows using custom WebSocket handlers in Ranorex Web.
	/// This plug-in needs to be registered at the Ranorex Web server.
	/// </summary>
	public interface IWebSocketConnectionHandler
	{
		/// <summary>
		/// Determines whether a WebSocket handshake can be accepted for a particular request.
		/// </summary>
		/// <param name="connection">The WebSocket connection instance.</param>
		/// <param name="request">The handshake request.</param>
		/// <param name="origin">The request origin host.</param>
		/// <param name="host">The request host.</param>
		/// <param name="uri">The actual request URI.</param>
		/// <returns>Whether the request and, thus, the handshake can be accepted.</returns> 
		bool CanAccept(WebSocketConnection connection, HttpRequest request, string origin, string host, string uri);

		/// <summary>
		/// Handles a WebSocket connection which has to be registered with the WebSocket handler plug-in
		/// manager before establishing a WebSocket connection.
		/// </summary>
		/// <param name="connection">The WebSocket connection to handle.</param>
		Task Handle(WebSocketConnection connection);
	}
}

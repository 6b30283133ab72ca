using System;

namespace Ranorex.Dex.Components.Network
{
  /// <summary>
  /// Options for creating an <see cref="IAgentNetworkApi"/>.
  /// </summary>
  public class CreateAgentApiOptions
  {
    /// <summary>
    /// Gets the URI of the server.
    /// </summary>
    public Uri ServerUri { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="CreateAgentApiOptions"/> class with the specified server URI.
    /// </summary>
    /// <param name="serverUri">The URI of the server.</param>
    public CreateAgentApiOptions(Uri serverUri)
    {
      // Not checked here; a null URI fails later when WebApi checks it.
      ServerUri = serverUri;
    }
  }
}

using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Types;

// ReSharper disable once CheckNamespace
namespace Ranorex.Dex.Components.Network
{
  /// <summary>
  /// Represents a factory for creating API instances for a specific user.
  /// </summary>
  public class ApiFactory : IApiFactory
  {
    private readonly IUserId userId;

    /// <summary>
    /// Creates a new instance of the <see cref="ApiFactory"/> class.
    /// </summary>
    /// <param name="id">The ID of the user.</param>
    /// <returns>An <see cref="IApiFactory"/> instance.</returns>
    public static IApiFactory Create(IUserId id)
    {
      return new ApiFactory(id);
    }

    /// <summary>
    /// Private so that instances are only made through Create.
    /// </summary>
    private ApiFactory(IUserId userId)
    {
      this.userId = userId;
    }

    /// <inheritdoc />
    public IAgentNetworkApi CreateAgentApi(CreateAgentApiOptions options)
    {
      // Each call returns a new client for this factory's user; clients are not shared or cached.
      return new AgentApiClient(userId, options);
    }

    /// <summary>
    /// Creates an instance of the <see cref="AgentNetworkUtilCore"/> class for the specific API and discovery ports.
    /// </summary>
    /// <param name="apiPort">The port for the REST API communication.</param>
    /// <param name="discoveryPort">The port for UDP broadcasts (device discovery).</param>
    /// <returns>An <see cref="IAgentNetworkUtil"/> instance.</returns>
    public IAgentNetworkUtil CreateNetworkUtil(Port apiPort, Port discoveryPort)
    {
      // Uses the same user as the API clients made by this factory.
      return new AgentNetworkUtilCore(userId, apiPort, discoveryPort);
    }
  }
}

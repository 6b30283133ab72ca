using System;

namespace Ranorex.Core.Remoting
{
  /// <summary>
  /// Interface that specifies configuration for external tools
  /// </summary>
  public interface IToolConfig
  {
    /// <summary>
    /// Port for sending & receiving of data packets 
    /// </summary>
    int DiscoveryPort { get; set; }

    /// <summary>
    /// Timeout for deployments 
    /// </summary>
    TimeSpan DeployTimeout { get; set; }

    /// <summary>
    /// Timeout for instrumentations 
    /// </summary>
    TimeSpan InstrumentTimeout { get; set; }


    /// <summary>
    /// Timeout for external actions.
    /// </summary>
    TimeSpan GeneralTimeout { get; set; }
  }
}

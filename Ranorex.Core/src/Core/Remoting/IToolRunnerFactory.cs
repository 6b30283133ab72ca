namespace Ranorex.Core.Remoting
{
  /// <summary>
  /// Creates an instance of the right ITools implementation for device tools,
  /// using a configuration
  /// </summary>
  internal interface IToolRunnerFactory
  {
    /// <summary>
    /// Create an instance of the right tool runner for a certain platform using
    /// the instance settings configuration
    /// </summary>
    ITools Create(RemotePlatform platform, IToolConfig config);

    /// <summary>
    /// Get the default configuration, which will primarily be used to provide defaults for GUI
    /// </summary>
    /// <returns>A default configuration</returns>
    IToolConfig CreateDefaultConfig();
  }
}

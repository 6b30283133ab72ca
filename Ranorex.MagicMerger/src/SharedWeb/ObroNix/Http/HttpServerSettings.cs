namespace Ranorex.SharedWeb.ObroNix.Http {
  /// <summary>
  /// Settings for the HTTP server.
  /// </summary>
  public sealed class HttpServerSettings {
    /// <summary>
    /// Gets or sets the server name that is sent to clients in a HTTP response.
    /// </summary>
    public string ServerField { get; set; }
  }
}

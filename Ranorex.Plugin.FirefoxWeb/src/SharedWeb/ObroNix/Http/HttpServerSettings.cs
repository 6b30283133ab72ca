namespace Ranorex.SharedWeb.ObroNix.Http
{
    /// <summary>
    /// Configuration of HTTP server.
    /// </summary>
    public sealed class HttpServerSettings
    {
        /// <summary>
        /// Gets or sets the value of "Server" header in HTTP responses.
        /// </summary>
        public string ServerField { get; set; }
    }
}

/*
 * Server options; a non-empty ServerField is sent as the Server header.
 */
namespace Ranorex.SharedWeb.ObroNix.Http
{
    public sealed class HttpServerSettings
    {
        public string ServerField { get; set; }
    }
}

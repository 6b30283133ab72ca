// Stands in for System.Web.Http.SelfHost.HttpSelfHostConfiguration (Web API self-host, not served).
namespace System.Web.Http.SelfHost
{
    public class HttpSelfHostConfiguration : HttpConfiguration
    {
        public HttpSelfHostConfiguration(Uri baseAddress)
        {
            BaseAddress = baseAddress;
        }

        public Uri BaseAddress { get; }

        public long MaxReceivedMessageSize { get; set; }
    }
}

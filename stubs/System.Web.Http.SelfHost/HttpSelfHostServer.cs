// Stands in for System.Web.Http.SelfHost.HttpSelfHostServer (Web API self-host, not served): serves the
// configuration through OWIN self-host.
using System.Threading.Tasks;
using Microsoft.Owin.Hosting;
using Owin;

namespace System.Web.Http.SelfHost
{
    public class HttpSelfHostServer : HttpServer
    {
        private readonly HttpSelfHostConfiguration configuration;
        private IDisposable host;

        public HttpSelfHostServer(HttpSelfHostConfiguration configuration)
            : base(configuration)
        {
            this.configuration = configuration;
        }

        public Task OpenAsync()
        {
            // Starts the OWIN host at once and ignores MaxReceivedMessageSize, unlike Web API
            // self-host.
            host = WebApp.Start(configuration.BaseAddress.ToString(), app => app.UseWebApi(this));
            return Task.FromResult(0);
        }

        protected override void Dispose(bool disposing)
        {
            host?.Dispose();
            base.Dispose(disposing);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ranorex.Core.Injection;
using Ranorex.Core.Injection.Pipes;
using Xunit;

namespace Ranorex.Plugin.CefHost.Tests
{
    /// <summary>
    /// The CEF host inside an application registers its DOM service with the injected agent; the
    /// automation side reaches it by the application's process id over the agent's pipe. Here the
    /// test process plays the application.
    /// </summary>
    public class CefHostRemotingTests
    {
        static readonly int ProcessId = Process.GetCurrentProcess().Id;

        [Fact]
        public void TheHostsDomServiceIsReachedByProcessId()
        {
            Assert.True(CefHost.RegisterRemoting("Info"));
            // a second registration in the same process reports success without registering again
            Assert.True(CefHost.RegisterRemoting("Info"));

            // connects to the agent's pipe of the process and pings the service registered under its name
            var dom = CefHost.GetCefClientInterfaceFromRemoting(ProcessId);
            dom.Ping();
            ((IDisposable)dom).Dispose();
        }

        [Fact]
        public void AnUnregisteredNameIsRefusedByTheAgentWithItsError()
        {
            DotNetThingySingletonReference.RegisterNamedObject("Ranorex_Test_Interface_" + ProcessId, new object());
            var connection = NativePipeObjectConnector.Connect(ProcessId, "Ranorex_Cef_Interface_0", 5000);
            Assert.NotNull(connection);

            var dom = PipeInterfaceProxy<IRemoteCefDom>.Create(connection);
            var e = Assert.Throws<KeyNotFoundException>(() => dom.Ping());
            Assert.Equal("No object is registered as 'Ranorex_Cef_Interface_0'.", e.Message);
        }
    }
}

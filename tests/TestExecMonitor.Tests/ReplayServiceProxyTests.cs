using System.Diagnostics;
using System.Windows.Forms;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using TestExecMonitor.ReplayProxy;
using Xunit;

namespace TestExecMonitor.Tests
{
    /// <summary>
    /// The monitor polls the replay service that the test process registers under its process id.
    /// </summary>
    public class ReplayServiceProxyTests
    {
        [Fact]
        public void MonitorReadsTheStateOfTheTestProcessReplayService()
        {
            // as a test run starts: the core's services, then its replay service; then the pause key is pressed
            BaseServices.RegisterInLocator();
            ReplayIpcServiceHost.SetupReplayIpcService();
            Keyboard.PauseKey = Keys.F11;
            PauseResumeServiceFactory.GetPauseResumeService().RequestPause();

            var state = new ReplayServiceProxy(Process.GetCurrentProcess().Id).GetCurrentState();

            Assert.Equal(PauseStatus.Pausing, state.PauseStatus);
            Assert.Equal(Keys.F11, state.PauseKey);
        }
    }
}

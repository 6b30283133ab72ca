using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;

namespace Ranorex.Controls
{
    /// <summary>
    /// Instruments and deploys the apk chosen on the <see cref="AndroidWifiDeploymentPage"/> through the
    /// mobile plug-in's instrumentation service.
    /// </summary>
    internal class AndroidInstrumentProgressPage : WorkerResultPage
    {
        public AndroidInstrumentProgressPage(AndroidOptions properties)
            : base(properties, "Android instrumentation")
        {
        }

        internal override IWorker CreateWorker()
        {
            return RemoteServiceLocator.Instrumentation.CreateInstrumentationWorker(Properties, null);
        }
    }
}

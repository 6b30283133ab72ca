using Ranorex.Controls.Instrumentation.Workers;
using Ranorex.Core.Instrumentation;

namespace Ranorex.Controls
{
    /// <summary>
    /// Installs or removes the Firefox add-on as chosen on the <see cref="FirefoxConfigPage"/>.
    /// </summary>
    internal class FirefoxResultPage : WorkerResultPage
    {
        public FirefoxResultPage(FireFoxOptions properties)
            : base(properties, "Firefox add-on")
        {
        }

        internal override IWorker CreateWorker()
        {
            return new FirefoxWorker((FireFoxOptions)Properties);
        }
    }
}

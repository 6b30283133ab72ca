using Ranorex.Controls.Instrumentation.Workers;
using Ranorex.Core.Instrumentation;

namespace Ranorex.Controls
{
    /// <summary>
    /// Applies the Flex settings chosen on the <see cref="FlexConfigPage"/>.
    /// </summary>
    internal class FlexResultPage : WorkerResultPage
    {
        public FlexResultPage(FlexOptions properties)
            : base(properties, "Flex instrumentation")
        {
        }

        internal override IWorker CreateWorker()
        {
            return new FlexWorker((FlexOptions)Properties);
        }
    }
}

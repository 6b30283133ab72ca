/*
 * Pub-sub event that carries the optional selected test project. Publish stores the payload in the
 * static Latest before broadcasting it, so code that subscribes later can still read the last
 * selection, shared across instances.
 */
using Ranorex.Common.Types;
using Ranorex.Dex.Client.Domain.Environment;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Common.Prism;

namespace Ranorex.Dex.Client.Panel.Logic.Internal.Events
{
    internal class ProjectAndConfigurationSelectedEvent : PubSubEvent<Opt<TestProjectInfo>>
    {
        public static Opt<TestProjectInfo> Latest { get; private set; } = Opt<TestProjectInfo>.None;

        public override void Publish(Opt<TestProjectInfo> payload) {
            Latest = payload;
            base.Publish(payload);
        }
    }
}

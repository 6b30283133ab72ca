/*
 * Records a telemetry event for a repository item added from the context menu, then leaves the
 * actual creation to RepositoryUtil.AddNewRepositoryItem.
 */
using ICSharpCode.Core;
using static Ranorex.Core.RxTelemetry;
using static Ranorex.Core.RxTelemetry.Events;
using Ranorex.Sharpdevelop;

namespace RxObjectRepository
{
    public class AddRepositoryItemCommand : AbstractCommand
    {
        public override void Run()
        {
            Client.Track(AddTestModule.Event(AddTestModule.Type.Repository, AddTestModule.Trigger.ContextMenu));
            RepositoryUtil.AddNewRepositoryItem();
        }
    }
}

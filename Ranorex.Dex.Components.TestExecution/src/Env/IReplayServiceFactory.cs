/*
 * Creates a replay service tied to a given process identifier.
 */
using Ranorex.Core.Recorder;
namespace Ranorex.Dex.Components.TestExecution.Env;
internal interface IReplayServiceFactory
{
    IReplayService Create(int processId);
}

/*
 * Pairs the two TaskSpec objects that Workflow.RunParallel ran, so callers read each one's Result
 * or Error afterwards.
 */
namespace Ranorex.Plugins.Mobile.Utils.Workflow
{
    internal sealed class ParallelResult<T1, T2>
    {
        public ParallelResult(TaskSpec<T1> task1, TaskSpec<T2> task2)
        {
            Task1 = task1;
            Task2 = task2;
        }

        public TaskSpec<T1> Task1 { get; }

        public TaskSpec<T2> Task2 { get; }
    }
}

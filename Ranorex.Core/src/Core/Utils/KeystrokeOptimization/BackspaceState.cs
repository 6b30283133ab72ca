/*
 * Applies a run of Backspace presses, merged into one context, to the text already written. Each
 * press deletes one trailing character until a '}' is reached, and only the presses left over are
 * written as Backspace. Example: output "ab}cd" with 3 presses becomes "ab}" plus the Backspace
 * text for 1 press.
 */
namespace Ranorex.Core.Utils.KeystrokeOptimization
{
    internal class BackspaceState : IState
    {
        public OptimizationStateResult Execute(StateContext transitionContext)
        {
            int downCount = transitionContext.DownCount;
            var outputStr = transitionContext.Output;
            int i = outputStr.Length - 1;
            while (i >= 0 && (outputStr[i] != '}' && downCount > 0 && outputStr.Length > 0))
            {
                outputStr.Remove(i, 1);
                downCount--;
                i--;

                if (i < 0)
                {
                    break;
                }
            }

            if (downCount > 0)
            {
                outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, downCount, transitionContext.IsDown));
            }

            return new OptimizationStateResult(KeySignal.Default);
        }
    }
}

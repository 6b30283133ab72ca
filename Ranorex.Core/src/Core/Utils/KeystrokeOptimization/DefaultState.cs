/*
 * Starting state of the keystroke translation. It writes simple keys, and keys whose context ends
 * released, directly; other keys are routed by returning a signal. Backspace, CapsLock and Space
 * are not written here; they go to BackspaceState, a capital state or SpaceState. A key held down
 * is written with a count of 0 and starts ModifierState, except the left and right Shift codes,
 * which go to ShiftState.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ranorex.Core.Utils.KeystrokeOptimization
{
    internal class DefaultState : IState
    {
        public OptimizationStateResult Execute(StateContext transitionContext)
        {
            var outputStr = transitionContext.Output;
            if (transitionContext.IsSimpleKey())
            {
                // IsDown is forced to false for simple keys, even when the context reports the key
                // still held.
                outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, transitionContext.DownCount, false));
                return new OptimizationStateResult(KeySignal.Default);
            }

            switch (transitionContext.CurrentKey.KeyCode)
            {
                // Back and Space set SkipRead, so the next state receives this same context.
                case Keys.Back:
                    return new OptimizationStateResult(KeySignal.Back);
                case Keys.CapsLock:
                    return new OptimizationStateResult(KeySignal.Capital, transitionContext.CurrentKey);
                case Keys.Space:
                    return new OptimizationStateResult(KeySignal.Space);
            }

            if (!transitionContext.IsDown)
            {
                outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, transitionContext.DownCount, false));
                return new OptimizationStateResult(KeySignal.Default);
            }

            switch (transitionContext.CurrentKey.KeyCode)
            {
                case Keys.LShiftKey:
                case Keys.RShiftKey:
                    return new OptimizationStateResult(KeySignal.Shift, transitionContext.CurrentKey);
            }

            outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, 0, transitionContext.IsDown));
            return new OptimizationStateResult(KeySignal.Modifier, new HashSet<Keys> { transitionContext.CurrentKey.KeyCode });
        }
    }
}

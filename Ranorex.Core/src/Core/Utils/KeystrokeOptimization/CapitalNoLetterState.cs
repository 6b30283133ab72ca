/*
 * Handles keys after a CapsLock event has already been written because a non-letter followed it.
 * Simple keys and released keys are written and keep this state. A repeated CapsLock writes the
 * stored CapsLock once and returns to DefaultState. A letter writes the stored CapsLock again
 * before the letter and moves to CapitalLetterState. A key held down is written and moves to
 * ModifierState together with CapsLock's code.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ranorex.Core.Utils.KeystrokeOptimization
{
    internal class CapitalNoLetterState : IState
    {
        private readonly KeyEventArgs capsKey;

        public CapitalNoLetterState(KeyEventArgs specialKey)
        {
            capsKey = specialKey;
        }

        public OptimizationStateResult Execute(StateContext transitionContext)
        {
            var outputStr = transitionContext.Output;
            if (transitionContext.CurrentKey.KeyCode == capsKey.KeyCode)
            {
                // The stored CapsLock event is written with a count of 1, not the current event.
                outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(capsKey, 1, false));
                return new OptimizationStateResult(KeySignal.Default);
            }

            if (transitionContext.IsChar())
            {
                // CapitalEntryState and CapitalLetterState write a letter on its own, but this
                // state writes the CapsLock once more before it.
                outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(capsKey, 1, false));
                var outputString = transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, transitionContext.DownCount, transitionContext.IsDown);
                outputStr.Append(outputString);
                return new OptimizationStateResult(KeySignal.CapitalLetter, capsKey);
            }

            if (transitionContext.IsSimpleKey())
            {
                outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, transitionContext.DownCount, transitionContext.IsDown));
                return new OptimizationStateResult(KeySignal.CapitalNonLetter, capsKey);
            }

            if (!transitionContext.IsDown)
            {
                outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, transitionContext.DownCount, transitionContext.IsDown));
                return new OptimizationStateResult(KeySignal.CapitalNonLetter, capsKey);
            }

            outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, transitionContext.DownCount, transitionContext.IsDown));
            return new OptimizationStateResult(KeySignal.Modifier, new HashSet<Keys> { transitionContext.CurrentKey.KeyCode, capsKey.KeyCode });
        }
    }
}

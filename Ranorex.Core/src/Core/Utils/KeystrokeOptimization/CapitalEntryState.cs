/*
 * Handles the first key after a CapsLock event that DefaultState held back without writing it.
 * While letters follow, that CapsLock stays unwritten. A second CapsLock is written as one key
 * with a count of 2. Any other key first gets the held CapsLock written once, then itself. The
 * returned signal and the kept CapsLock event pick the next state: CapitalLetterState after a
 * letter, CapitalNoLetterState after another simple or released key, and ModifierState after
 * another key held down.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ranorex.Core.Utils.KeystrokeOptimization
{
    internal class CapitalEntryState : IState
    {
        private readonly KeyEventArgs capsKey;

        public CapitalEntryState(KeyEventArgs specialKey)
        {
            capsKey = specialKey;
        }

        public OptimizationStateResult Execute(StateContext transitionContext)
        {
            var outputStr = transitionContext.Output;
            if (transitionContext.CurrentKey.KeyCode == capsKey.KeyCode)
            {
                // The count of 2 covers both the held first CapsLock and this one, and the
                // returned Default ends capital handling.
                outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, 2, transitionContext.IsDown));
                return new OptimizationStateResult(KeySignal.Default);
            }

            if (transitionContext.IsChar())
            {
                var outputString = transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, transitionContext.DownCount, transitionContext.IsDown);
                outputStr.Append(outputString);
                // The CapsLock event is passed on so CapitalLetterState can still write it before
                // a later non-letter.
                return new OptimizationStateResult(KeySignal.CapitalLetter, capsKey);
            }

            outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(capsKey, 1, false));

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

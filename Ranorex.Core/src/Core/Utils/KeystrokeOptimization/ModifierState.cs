/*
 * Tracks keys held down together, such as Ctrl while C is typed, in a set passed from each result
 * to the next ModifierState. The same set instance is therefore updated across steps. Simple keys,
 * and releases of keys not in the set, are written without changing it. A key pressed down joins
 * the set, a held key released leaves it, and once the set is empty control returns to
 * DefaultState. Example: Ctrl down, C pressed and released, then Ctrl up gives {Ctrl}, then C
 * written, then {} and Default.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using NLog;

namespace Ranorex.Core.Utils.KeystrokeOptimization
{
    internal class ModifierState : IState
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly HashSet<Keys> activeModifiers;

        public ModifierState(HashSet<Keys> v)
        {
            activeModifiers = v;
        }

        public OptimizationStateResult Execute(StateContext transitionContext)
        {
            var outputStr = transitionContext.Output;
            if (transitionContext.IsSimpleKey())
            {
                outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, transitionContext.DownCount, false));
                return new OptimizationStateResult(KeySignal.Modifier, activeModifiers);
            }

            if (!activeModifiers.Contains(transitionContext.CurrentKey.KeyCode) && !transitionContext.IsDown)
            {
                outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey,
                    transitionContext.DownCount, transitionContext.IsDown));
                return new OptimizationStateResult(KeySignal.Modifier, activeModifiers);
            }

            if (transitionContext.IsDown)
            {
                // Repeated holds are already merged by ReadKeyEventArg, so Add fails only when the
                // same key is pressed again with no release in between.
                if (!activeModifiers.Add(transitionContext.CurrentKey.KeyCode))
                {
                    logger.Warn($"Modifier {transitionContext.CurrentKey.KeyCode} has been pressed and held twice. Current output is {outputStr}.");
                }
                outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, 0, transitionContext.IsDown));
                return new OptimizationStateResult(KeySignal.Modifier, activeModifiers);
            }

            if (!activeModifiers.Remove(transitionContext.CurrentKey.KeyCode))
            {
                logger.Warn($"Modifier {transitionContext.CurrentKey.KeyCode} has been released twice. Current output is {outputStr}.");
            }

            outputStr.Append(transitionContext.KeyEventHelper.KeyEventToString(transitionContext.CurrentKey, 0, transitionContext.IsDown));

            return activeModifiers.Count == 0
                ? new OptimizationStateResult(KeySignal.Default)
                : new OptimizationStateResult(KeySignal.Modifier, activeModifiers);
        }
    }
}

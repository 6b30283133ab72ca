/*
 * Carries a state's verdict on one key context: the signal that picks the next state, plus either
 * the held-modifier set or a stored key event for that state. SkipRead is true only for Space and
 * Back, telling the loop to run the same context again.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ranorex.Core.Utils.KeystrokeOptimization
{
    internal class OptimizationStateResult
    {
        public OptimizationStateResult(KeySignal r)
        {
            KeySignal = r;
            SkipRead = r == KeySignal.Space || r == KeySignal.Back;
        }

        public OptimizationStateResult(KeySignal r, HashSet<Keys> set)
            : this(r)
        {
            ActiveModifiers = set;
        }

        public OptimizationStateResult(KeySignal shift, KeyEventArgs specialKey)
            : this(shift)
        {
            SpecialKey = specialKey;
        }

        public KeySignal KeySignal { get; }

        public HashSet<Keys> ActiveModifiers { get; }

        public KeyEventArgs SpecialKey { get; }

        public bool SkipRead { get; }
    }
}

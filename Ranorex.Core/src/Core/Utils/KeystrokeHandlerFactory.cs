using Ranorex.Core.Utils.KeystrokeOptimization;

namespace Ranorex.Core.Utils
{
    /// <summary>
    /// Creates the translator from recorded key events to key sequence text.
    /// </summary>
    internal static class KeystrokeHandlerFactory
    {
        /// <summary>
        /// The optimizing translator (typed text, shift folded into capitals, ...) if
        /// <paramref name="useKeystrokeOptimization"/> is set, otherwise the plain one (one entry per key press).
        /// </summary>
        public static IKeystrokeHandler Create(bool useKeystrokeOptimization)
        {
            return useKeystrokeOptimization ? (IKeystrokeHandler)new Optimizer() : new SimpleKeystrokeHandler();
        }
    }
}

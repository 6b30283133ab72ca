using System;

namespace Ranorex.Core.Injection.Tools {
    /// <summary>
    /// Thrown when a call cannot be run on the thread of a window.
    /// </summary>
    [Serializable]
    public class HwndInvokerException : Exception {
        public HwndInvokerException(string message) : base(message) { }
    }
}

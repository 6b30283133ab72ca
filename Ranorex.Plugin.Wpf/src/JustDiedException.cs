using System;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Thrown when the remote WPF element of a zombieable object turned out to be gone.
    /// </summary>
    internal sealed class JustDiedException : Exception
    {
        public JustDiedException(string message) : base(message)
        {
        }
    }
}

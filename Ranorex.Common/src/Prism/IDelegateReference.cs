using System;

namespace Ranorex.Common.Prism
{
    /// <summary>
    /// Represents a reference to a <see cref="Delegate"/>.
    /// </summary>
    public interface IDelegateReference
    {
        /// <summary>
        /// Gets the referenced <see cref="Delegate" /> object; null once a weakly held target was collected.
        /// </summary>
        Delegate Target { get; }
    }
}

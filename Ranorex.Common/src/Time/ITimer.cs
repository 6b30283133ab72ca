using System;

namespace Ranorex.Common.Time
{
    /// <summary>
    /// A timer raising <see cref="Elapsed"/> while enabled.
    /// </summary>
    public interface ITimer : IDisposable
    {
        event EventHandler Elapsed;

        bool AutoReset { get; set; }

        bool Enabled { get; set; }
    }
}

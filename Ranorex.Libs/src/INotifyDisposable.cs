using System;

namespace Ranorex.Libs
{
    /// <summary>
    ///     Interface for objects that can be disposed and notify when disposed.
    /// </summary>
    internal interface INotifyDisposable : IDisposable
    {
        /// <summary>
        ///     Event fired when the object is disposed.
        /// </summary>
        event EventHandler<EventArgs> Disposed;
    }
}

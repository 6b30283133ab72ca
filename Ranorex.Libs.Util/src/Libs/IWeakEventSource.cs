/*
 * Event source interface where handlers subscribe and unsubscribe explicitly, and Raise passes a
 * sender and EventArgs-derived arguments to them.
 */
namespace Ranorex.Libs
{
    using System;

    internal interface IWeakEventSource<TEventArgs>
        where TEventArgs : EventArgs
    {
        void Raise(
            object sender,
            TEventArgs e);

        void Subscribe(
            EventHandler<TEventArgs> handler);

        void Unsubscribe(
            EventHandler<TEventArgs> handler);
    }
}

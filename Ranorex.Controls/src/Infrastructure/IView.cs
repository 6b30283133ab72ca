using System;

namespace Ranorex.Controls.Infrastructure
{
    /// <summary>
    /// The view of a presenter (MVP): it tells when it is initialized and runs work on its UI thread.
    /// </summary>
    internal interface IView
    {
        event ViewEvent EventViewInitialized;

        void Initialize();

        object Invoke(Delegate invoker);
    }
}

using System;
using Ranorex.Dex.Client.Common;

namespace Ranorex.Dex.Client.ViewModels
{
    /// <summary>
    /// Declares which notifications follow a property change, and which are repeated on a timer.
    /// </summary>
    public interface IDefineChainSource
    {
        IDefineChain WhenChanges(string propertyName);

        IDisposable WithInterval(string propertyName, TimeSpan interval);

        IDisposable WithInterval(Func<DelegateCommand> command, TimeSpan interval);
    }
}

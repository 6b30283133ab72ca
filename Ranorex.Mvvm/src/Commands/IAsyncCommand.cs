using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Ranorex.Mvvm.Commands
{
    /// <summary>
    /// A command whose execution can be awaited.
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(Object obj = null);
    }
}

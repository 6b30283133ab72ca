using System.Threading.Tasks;
using System.Windows.Input;

namespace Ranorex.Dex.Client.Common.Mvvm
{
    /// <summary>
    /// Command whose execution can be awaited.
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(object parameter);
    }
}

using System.Windows.Input;
using Ranorex.Common.Types;

namespace Ranorex.Dex.Client.Common.Mvvm
{
    /// <summary>
    /// Command that carries the name shown for it.
    /// </summary>
    public interface INamedCommand : ICommand
    {
        Name Name { get; }
    }
}

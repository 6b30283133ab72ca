/*
 * Error view contract exposing a single download command.
 */
using System.Windows.Input;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public interface IErrorViewModel
    {
        ICommand CommandDownload { get; }
    }
}

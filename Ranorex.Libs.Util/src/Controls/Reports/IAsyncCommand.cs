namespace Ranorex.Controls.Reports
{
    using System.Threading.Tasks;
    using System.Windows.Input;

    /// <summary>
    /// Represents a command that will execute code asynchronously.
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        /// <summary>
        /// Asynchronously executes the command with the parameter <paramref name="obj"/>.
        /// </summary>
        /// <param name="obj">The parameter used when executing this command.</param>
        Task ExecuteAsync(object obj = null);
    }
}

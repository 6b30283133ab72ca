using System.Threading.Tasks;
using RexAssistant.Core.Interop;

namespace RexAssistant.Core.Interop.CommandHandlers
{
    /// <summary>
    /// Interface for command handlers that process commands from the JavaScript UI.
    /// Each handler is responsible for a single command type and delegates to the appropriate ViewModel method.
    /// </summary>
    public interface ICommandHandler
    {
        /// <summary>
        /// Handles a command received from JavaScript.
        /// </summary>
        /// <param name="command">The command message to handle</param>
        /// <returns>A task that returns a tuple indicating:
        /// - Handled: true if the command was successfully processed, false if an error occurred
        /// - Response: Optional response message to send back (e.g., Error)</returns>
        Task<(bool Handled, InteropMessage? Response)> HandleAsync(InteropMessage command);
    }
}

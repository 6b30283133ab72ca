using System.Threading.Tasks;

namespace RexAssistant.Core.Interop
{
    /// <summary>
    /// Interface for dispatching action messages to the UI via WebView2.
    /// </summary>
    public interface IActionDispatcher
    {
        /// <summary>
        /// Command handlers send their Error messages, with an errorCode and errorMessage payload,
        /// through this method.
        /// </summary>
        Task SendActionAsync(InteropMessage action);
        Task SendErrorAsync(string errorCode, string errorMessage, string? context = null);
        Task SafeSendErrorAsync(string errorCode, string errorMessage);
    }
}

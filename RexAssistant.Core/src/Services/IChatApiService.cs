using System;
using System.Threading;
using System.Threading.Tasks;
using RexAssistant.Core.Models;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Interface for ChatAPI service communication.
    /// Handles message sending, health checks, and history management.
    /// </summary>
    public interface IChatApiService
    {
        /// <summary>
        /// Send a chat message to the backend API.
        /// </summary>
        Task<ProxyResult> SendMessageAsync(ChatRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Send a chat message with streaming support.
        /// Invokes onFragment callback for each text fragment as it arrives.
        /// </summary>
        Task<ProxyResult> StreamMessageAsync(ChatRequest request, Action<string> onFragment, Action<System.Collections.Generic.IReadOnlyList<ChatSource>, ChatUsage> onMetadata, CancellationToken cancellationToken);

        /// <summary>
        /// Clear conversation history for a session.
        /// </summary>
        Task<ProxyResult> ClearHistoryAsync(ClearHistoryRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Check health status of backend API.
        /// </summary>
        Task<string> CheckHealthAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Fetch backend-authored default prompts for the given locale.
        /// </summary>
        Task<System.Collections.Generic.IReadOnlyList<DefaultPrompt>> GetDefaultPromptsAsync(string locale, CancellationToken cancellationToken);
    }
}

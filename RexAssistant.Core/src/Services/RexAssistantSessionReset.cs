/*
 * Resets the assistant chat session and then takes the pad down. The parameterless Execute finds
 * the session state in the workbench service container and builds a proxy chat service. It then
 * clears the local history and issues a fresh session id. Finally it hides the pad and hard-resets
 * it, in that order.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ICSharpCode.Core;
using ICSharpCode.Core.Services;
using ICSharpCode.SharpDevelop.Gui;
using NLog;
using RexAssistant.Core.Models;
using RexAssistant.Core.Views;

namespace RexAssistant.Core.Services
{
    public static class RexAssistantSessionReset
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public static void Execute()
        {
            // A null container yields a null state, which the overload below treats as nothing to
            // reset; the pad is still hidden and reset.
            var service = ServiceManager.Instance.GetService(typeof(ICSharpCode.SharpDevelop.ThreadSafeServiceContainer));
            var state = ((ICSharpCode.SharpDevelop.ThreadSafeServiceContainer)service)?.GetService(typeof(IChatSessionState)) as IChatSessionState;
            var chatService = (IChatApiService)new EllaRaProxyService(new RanorexLicenseProvider());

            Execute(state, chatService);
            HidePadIfVisible();
            HardResetPad();
        }

        /// <summary>
        /// Separated from the workbench lookups so the state reset can run with any state and chat
        /// service.
        /// </summary>
        public static void Execute(IChatSessionState? state, IChatApiService chatService)
        {
            if (state == null)
                return;

            // The old id is captured before it is replaced, because the server-side clear must
            // target the old session.
            string oldSessionId = state.SessionId;
            state.ConversationHistory.Clear();
            state.SessionId = Guid.NewGuid().ToString();

            // Guid.Parse throws if the old id is not GUID text; by then the history is already
            // cleared and the new id set.
            var request = new ClearHistoryRequest
            {
                SessionId = Guid.Parse(oldSessionId)
            };

            // Fire-and-forget: Execute returns without waiting, and a failure is only logged as a
            // warning, so local state stays reset even if the server call fails.
            _ = Task.Run(async () =>
            {
                try
                {
                    await chatService.ClearHistoryAsync(request, CancellationToken.None);
                }
                catch (Exception ex)
                {
                    Logger.Warn(ex, "RexAssistantSessionReset: background clear-history call failed");
                }
            });
        }

        /// <summary>
        /// Checks visibility first so HidePad is only called for a pad that is showing.
        /// </summary>
        private static void HidePadIfVisible()
        {
            var padDesc = WorkbenchSingleton.Workbench?.GetPad(typeof(RexAssistantPadWrapper));
            if (padDesc != null && WorkbenchSingleton.Workbench.WorkbenchLayout.IsVisible(padDesc))
            {
                WorkbenchSingleton.Workbench.WorkbenchLayout.HidePad(padDesc);
            }
        }

        private static void HardResetPad()
        {
            var padDesc = WorkbenchSingleton.Workbench?.GetPad(typeof(RexAssistantPadWrapper));
            if (padDesc?.PadContent is RexAssistantPadWrapper pad)
            {
                // The returned task is not awaited, so the reset may still be running when Execute
                // returns.
                pad.HardResetForDisableAsync();
            }
        }
    }
}

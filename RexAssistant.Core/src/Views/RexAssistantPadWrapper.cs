using System.Threading.Tasks;
using ICSharpCode.Core.Services;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using RexAssistant.Core.Services;
using RexAssistant.Core.Settings;
using Task = System.Threading.Tasks.Task;

namespace RexAssistant.Core.Views
{
    /// <summary>
    /// The pad the workbench creates from the manifest. It keeps the chat session in the workbench's service
    /// container, so that a new panel (after a reset) and the session reset find the same session.
    /// </summary>
    public class RexAssistantPadWrapper : AbstractPadContent
    {
        private RexAssistantPad _pad;

        public override object Control
        {
            get
            {
                if (_pad == null)
                    _pad = new RexAssistantPad(GetOrCreateSessionState());
                return _pad;
            }
        }

        /// <summary>
        /// Hides the pad while the assistant is disabled by policy or by the user.
        /// </summary>
        public static void ApplyEnablementToPadDescriptor()
        {
            var workbench = WorkbenchSingleton.Workbench;
            var padDescriptor = workbench?.GetPad(typeof(RexAssistantPadWrapper));
            if (padDescriptor != null && !RexAssistantSettings.EffectivelyEnabled && workbench.WorkbenchLayout.IsVisible(padDescriptor))
                workbench.WorkbenchLayout.HidePad(padDescriptor);
        }

        /// <summary>
        /// Drops the panel and its web UI; the next time the pad is shown it starts a new one.
        /// </summary>
        public async Task HardResetForDisableAsync()
        {
            var pad = _pad;
            _pad = null;
            if (pad != null)
                await pad.DisposeAsync();
        }

        public override void Dispose()
        {
            _ = HardResetForDisableAsync();
        }

        private static IChatSessionState GetOrCreateSessionState()
        {
            var container = (ThreadSafeServiceContainer)ServiceManager.Instance.GetService(typeof(ThreadSafeServiceContainer));
            if (container == null)
                return new ChatSessionState();

            var state = container.GetService(typeof(IChatSessionState)) as IChatSessionState;
            if (state == null)
            {
                state = new ChatSessionState();
                container.AddService(typeof(IChatSessionState), state);
            }
            return state;
        }
    }
}

/*
 * Records the user's acceptance of the first-message caution in a shared settings flag, then
 * reports the command handled with no response.
 */
using RexAssistant.Core.Settings;
using System.Threading.Tasks;

namespace RexAssistant.Core.Interop.CommandHandlers
{
    public class AcceptFirstMessageCautionHandler : ICommandHandler
    {
        public Task<(bool Handled, InteropMessage Response)> HandleAsync(InteropMessage command)
        {
            RexAssistantAcknowledgmentSettings.FirstMessageCautionAccepted = true;

            return Task.FromResult((true, (InteropMessage)null));
        }
    }
}

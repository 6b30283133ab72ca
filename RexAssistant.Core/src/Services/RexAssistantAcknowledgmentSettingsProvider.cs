/*
 * Exposes the two acknowledgment flags by reading the static settings class on each access,
 * caching nothing here.
 */
using RexAssistant.Core.Settings;

namespace RexAssistant.Core.Services
{
    public class RexAssistantAcknowledgmentSettingsProvider : IAcknowledgmentSettingsProvider
    {
        public bool AcknowledgmentAccepted => RexAssistantAcknowledgmentSettings.AcknowledgmentAccepted;

        public bool FirstMessageCautionAccepted => RexAssistantAcknowledgmentSettings.FirstMessageCautionAccepted;
    }
}

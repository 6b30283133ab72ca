/*
 * Keeps two yes/no acknowledgments in one named property group fetched from PropertyService. Each
 * get or set looks the group up again instead of caching it, and each flag reads false until it
 * has been set.
 */
using ICSharpCode.Core;

namespace RexAssistant.Core.Settings
{
    /// <summary>
    /// The user's acknowledgments in the assistant's panel (privacy notice, first-message caution),
    /// kept under PropertyService like <see cref="RexAssistantSettings"/>.
    /// </summary>
    public static class RexAssistantAcknowledgmentSettings
    {
        private const string SettingsName = "RexAssistant.Acknowledgments";
        private const string AcknowledgmentProperty = "AcknowledgmentAccepted";
        private const string FirstMessageCautionProperty = "FirstMessageCautionAccepted";

        private static Properties Properties =>
            PropertyService.Get(SettingsName, new Properties());

        public static bool AcknowledgmentAccepted
        {
            // Reads false when the key was never written.
            get => Properties.Get(AcknowledgmentProperty, false);
            set => Properties.Set(AcknowledgmentProperty, value);
        }

        public static bool FirstMessageCautionAccepted
        {
            get => Properties.Get(FirstMessageCautionProperty, false);
            set => Properties.Set(FirstMessageCautionProperty, value);
        }
    }
}

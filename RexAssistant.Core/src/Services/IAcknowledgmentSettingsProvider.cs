namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Provides settings for the AI disclaimer / first-message caution gate.
    /// </summary>
    public interface IAcknowledgmentSettingsProvider
    {
        /// <summary>
        /// Read-only here; this interface offers no way to set either flag.
        /// </summary>
        bool AcknowledgmentAccepted { get; }
        bool FirstMessageCautionAccepted { get; }
    }
}

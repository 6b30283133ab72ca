using ICSharpCode.Core;
using RexAssistant.Core;

namespace RexAssistant.Core.Settings
{
    /// <summary>
    /// User-configurable RexAssistant options (Enabled).
    /// A static store keyed by name, read via PropertyService.Get.
    /// </summary>
    public static class RexAssistantSettings
    {
        /// <summary>
        /// Store key under PropertyService; renaming it drops every saved preference, which then
        /// falls back to the default.
        /// </summary>
        private const string SettingsName = "RexAssistant.Options";
        private const string EnabledProperty = "Enabled";
        private const bool DefaultEnabledValue = true;

        /// <summary>
        /// Returns the Properties store, empty when nothing has been persisted yet.
        /// </summary>
        public static Properties Properties =>
            PropertyService.Get(SettingsName, new Properties());

        /// <summary>
        /// Reads and writes the user preference only; policy is not applied here.
        /// Reads the persisted value, defaulting to true when none has been saved.
        /// Setting this value updates PropertyService in memory only; persisting
        /// is left to the caller.
        /// </summary>
        public static bool Enabled
        {
            // A missing entry yields true, so a fresh profile starts enabled; machine policy is
            // combined only in EffectivelyEnabled.
            get => Properties.Get(EnabledProperty, DefaultEnabledValue);
            // Changes the in-memory PropertyService store only; it survives the session only if
            // something saves the properties.
            set => Properties.Set(EnabledProperty, value);
        }

        /// <summary>
        /// The single caller contract: effective enablement is a pure AND of the
        /// policy gate and the user preference.
        /// </summary>
        public static bool EffectivelyEnabled =>
            Compose(RexAssistantPolicy.IsEnabledByPolicy, Enabled);

        /// <summary>
        /// Pure AND keyed by the two inputs only.
        /// </summary>
        public static bool Compose(bool isEnabledByPolicy, bool enabled) =>
            isEnabledByPolicy && enabled;
    }
}

/*
 * Holds six per-user block flags for one media channel, fixed at construction and exposed
 * read-only. The default struct value has every flag false, which the connection code uses when
 * reading the blocked settings from the registry does not succeed.
 */
#region NameSpaces

using System.Xml.Serialization;

#endregion

namespace Common
{
    /// <summary>
    /// Stores information about mediachannel block settings.
    /// Only used to format information over WCF.
    /// </summary>
    public struct MediaChannelBlockSettings
    {
        private bool _BlockAudio;
        private bool _BlockDatabase;
        private bool _BlockLive;
        private bool _BlockTelecontrol;
        /// <summary>
        /// When this flag or the client privacy zones flag is true, the connection code also reads
        /// the privacy masking XML into the descriptor's CPSettings.
        /// </summary>
        private bool _BlockMotionPrivacy;
        private bool _BlockClientPrivacyZones;

        /// <summary>Stores information about mediachannel block settings. Only used to format information over WCF.</summary>
        public MediaChannelBlockSettings(bool blockAudio, bool blockDatabase, bool blockLive, bool blockTelecontrol,
            bool blockMotionPrivacy, bool blockClientPrivacyZones)
        {
            _BlockAudio = blockAudio;
            _BlockDatabase = blockDatabase;
            _BlockLive = blockLive;
            _BlockTelecontrol = blockTelecontrol;
            _BlockMotionPrivacy = blockMotionPrivacy;
            _BlockClientPrivacyZones = blockClientPrivacyZones;
        }

        /// <summary>
        /// Only getters exist, so a value cannot be changed after construction.
        /// </summary>
        public bool BlockAudio { get { return _BlockAudio; } }
        public bool BlockDatabase { get { return _BlockDatabase; } }
        public bool BlockLive { get { return _BlockLive; } }
        public bool BlockTelecontrol { get { return _BlockTelecontrol; } }
        public bool BlockMotionPrivacy { get { return _BlockMotionPrivacy; } }
        public bool BlockClientPrivacyZones { get { return _BlockClientPrivacyZones; } }
    }
}

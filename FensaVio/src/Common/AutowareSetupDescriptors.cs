#region NameSpaces

using System;

#endregion

namespace Common
{
    /// <summary>
    /// Identifies basic entries in the registry shared by all elements.
    /// </summary>
    public class SetupDescriptorBase
    {
        private Guid guid;
        private long localID;
        private long globalNumber;
        private String name;
        private String description;

        /// <summary>
        /// Constructor to fill basic element informations.
        /// </summary>
        public SetupDescriptorBase(Guid initGUID, long initLocalID, long initGlobalNumber, String initName, String initDescription)
        {
            // No argument is checked, so a null name or description is stored as given.
            this.guid = initGUID;
            this.localID = initLocalID;
            this.globalNumber = initGlobalNumber;
            this.name = initName;
            this.description = initDescription;
        }

        /// <summary>SHALL NOT BE USED ANYMORE!!!! ONLY FOR COMPATI REASONS!!!!</summary>
        public long LocalID { get { return this.localID; } }
        /// <summary>Get the name/label of the element.</summary>
        public String Name { get { return name; } }
        /// <summary>Get the description.</summary>
        public String Desc { get { return description; } }
        /// <summary>SHALL NOT BE USED ANYMORE!!!! ONLY FOR COMPATI REASONS!!!!</summary>
        public long GlobalNumber { get { return globalNumber; } }
        /// <summary>Get the unique ID of the element.</summary>
        public Guid ID { get { return guid; } }
    }


    /// <summary>
    /// Identifies a media channel entry in the registry.
    /// </summary>
    public class MediaChannelDescriptor : SetupDescriptorBase
    {
        /// <summary>
        /// Struct value, so copies of a descriptor never share block settings.
        /// </summary>
        private MediaChannelBlockSettings m_BlockSettings;
        private string m_CPSettings;
        private string m_ADPZSettings;
        private bool m_IsPTZ;

        /// <remarks>Only for compatibility reasons. Use the full constructor.</remarks>
        public MediaChannelDescriptor(Guid initGUID, long initMediaChannelID, long initGlobalNumber, String initName, String initDescription)
            : this(initGUID, initMediaChannelID, initGlobalNumber, initName, initDescription,
                    new MediaChannelBlockSettings(), null, null, false) { }

        /// <remarks>Full constructor without ptz for compatibility reasons. Use full constructor with isPTZ flag.</remarks>
        public MediaChannelDescriptor(Guid initGUID, long initMediaChannelID, long initGlobalNumber, String initName, String initDescription,
            MediaChannelBlockSettings blockSettings, string cpSettings) : this(initGUID, initMediaChannelID, initGlobalNumber, initName, initDescription, blockSettings, cpSettings, null, false)
        {
        }

        /// <remarks>Full constructor for media channel list processing.</remarks>
        public MediaChannelDescriptor(Guid initGUID, long initMediaChannelID, long initGlobalNumber, String initName, String initDescription,
        MediaChannelBlockSettings blockSettings, string cpSettings, string adpzSettings, bool isPTZ = false) :
            base(initGUID, initMediaChannelID, initGlobalNumber, initName, initDescription)
        {
            // cpSettings holds the privacy-masking registry node as XML and is null when neither
            // motion privacy nor client privacy zones are blocked.
            m_BlockSettings = blockSettings;
            m_CPSettings = cpSettings;
            m_ADPZSettings = adpzSettings;
            m_IsPTZ = isPTZ;
        }

        /// <summary>Copy constructor.</summary>
        public MediaChannelDescriptor(MediaChannelDescriptor old)
            : base(old.ID, old.LocalID, old.GlobalNumber, old.Name, old.Desc)
        {
            // The struct is copied by value while the strings are shared, which is fine because
            // they are immutable.
            m_BlockSettings = old.BlockSettings;
            m_CPSettings = old.CPSettings;
            m_ADPZSettings = old.m_ADPZSettings;
            m_IsPTZ = old.m_IsPTZ;
        }

        public MediaChannelBlockSettings BlockSettings { get { return m_BlockSettings; } }
        public string CPSettings { get { return m_CPSettings; } }
        public string ADPZSettings { get { return m_ADPZSettings; } }
        /// <summary>Get the unique media channel ID.</summary>
        public long MediaChannelID { get { return LocalID; } }
        public bool IsPTZ { get { return m_IsPTZ; } }
    }

    /// <summary>
    /// Identifies an event entry in the registry.
    /// <seealso cref="ConfiguredEventDescriptor" />
    /// </summary>
    public class ConfiguredEventDescriptor : SetupDescriptorBase
    {
        /// <summary>Primary constructor.</summary>
        public ConfiguredEventDescriptor(Guid initGUID, long initEventTypeID, String initDescription, String initName)
            : base(initGUID, initEventTypeID, 0, initName, initDescription)
        {
        }

        /// <summary>Get the unique eventtype ID.</summary>
        public long EventTypeID { get { return LocalID; } }
    }
}

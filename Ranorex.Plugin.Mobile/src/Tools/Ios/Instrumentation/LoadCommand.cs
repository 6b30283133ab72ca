using System.IO;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{

    /// <summary>
    /// Describes a load command of a Mach-O file.
    /// </summary>
    class LoadCommand : MachOBase
    {
        internal const int SizeOfLoadCommand = 8;

        public LoadCommand(BinaryReader reader, BinaryWriter writer, bool isLittleEndian, MachODefines.LoadCommandType type) : base(reader, writer, isLittleEndian)
        {
            Type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadCommand"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="isLittleEndian">if set to <c>true</c> [is little endian].</param>
        protected LoadCommand(BinaryReader reader, BinaryWriter writer, bool isLittleEndian) : base(reader, writer, isLittleEndian)
        {
            Load();
        }
        #region Public Properties

        /// <summary>
        /// das Size
        /// </summary>
        /// <value>The size.</value>
        public uint Size { get; protected set; }

        /// <summary>
        /// Gets the Type
        /// </summary>
        /// <value>The load command type.</value>
        internal MachODefines.LoadCommandType Type { get; private set; }

        /// <summary>
        /// Gets the type and size offset.
        /// </summary>
        /// <value>The type and size offset.</value>
        internal uint CommandStartOffset { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads and checks the data of the header.
        /// </summary>
        public override void Load()
        {
            CommandStartOffset = (uint)reader.BaseStream.Position;
            Type = (MachODefines.LoadCommandType)IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
            Size = IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
        }

        /// <summary>
        /// Writes data in load command
        /// </summary>
        public override void Save()
        {
            CommandStartOffset = (uint)writer.BaseStream.Position;
            writer.Write((uint)Type);
            writer.Write(Size);
        }

        #endregion
    }
}

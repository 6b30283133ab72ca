using System.IO;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// the split of LoadDylibCommand
    /// </summary>
    class DylibData : MachOBase
    {
        /// <summary>
        /// The size of the LoadDylibCommand minus the dylib_name
        /// </summary>
        private readonly uint cmdSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="DylibData"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="isLittleEndian">if set to <c>true</c> [is little endian].</param>
        /// <param name="cmdSize">Size of the command.</param>
        /// <param name="dylibName">Name of the dylib.</param>
        public DylibData(BinaryReader reader, BinaryWriter writer, bool isLittleEndian, uint cmdSize, string dylibName)
            : base(reader, writer, isLittleEndian)
        {
            this.cmdSize = cmdSize;
            this.Name = new LCString(reader, writer, isLittleEndian, this.cmdSize, dylibName);
            this.TimeStamp = 1;
            this.CurrentVersion = 2;
            this.CompatibilityVersion = 3;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="DylibData"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="isLittleEndian">if set to <c>true</c> [is little endian].</param>
        /// <param name="cmdSize">Size of the command.</param>
        public DylibData(BinaryReader reader, BinaryWriter writer, bool isLittleEndian, uint cmdSize)
            : base(reader, writer, isLittleEndian)
        {
            this.cmdSize = cmdSize;
            Load();
        }
        #region Public Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public LCString Name { get; private set; }

        /// <summary>
        /// Gets the time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public uint TimeStamp { get; private set; }

        /// <summary>
        /// Gets the current version.
        /// </summary>
        /// <value>The current version.</value>
        public uint CurrentVersion { get; private set; }

        /// <summary>
        /// Gets the compatibility version.
        /// </summary>
        /// <value>The compatibility version.</value>
        public uint CompatibilityVersion { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads and checks the data of the header.
        /// </summary>
        public sealed override void Load()
        {
            this.Name = new LCString(reader, writer, isLittleEndian, this.cmdSize);
            this.TimeStamp = IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
            this.CurrentVersion = IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
            this.CompatibilityVersion = IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);

            reader.BaseStream.Seek(Name.OrigStringSize, SeekOrigin.Current);
        }

        public override void Save()
        {
            this.Name.Save();
            writer.Write(this.TimeStamp);
            writer.Write(this.CurrentVersion);
            writer.Write(this.CompatibilityVersion);
        }
        #endregion
    }
}

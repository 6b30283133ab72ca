using System.IO;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Describes an encryption info command of a Mach-O file.
    /// </summary>
    class EncryptionInfoCommand : LoadCommand
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptionInfoCommand"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="isLittleEndian">if set to <c>true</c> [is little endian].</param>
        public EncryptionInfoCommand(BinaryReader reader, BinaryWriter writer, bool isLittleEndian) : base(reader, writer, isLittleEndian)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the crypt offset.
        /// </summary>
        /// <value>The crypt offset.</value>
        public uint CryptOffset { get; private set; }

        /// <summary>
        /// Gets the crypt size.
        /// </summary>
        /// <value>The crypt size.</value>
        public uint CryptSize { get; private set; }

        /// <summary>
        /// Gets the crypt id.
        /// </summary>
        /// <value>The crypt id.</value>
        public uint CryptId { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads and checks the data of the header.
        /// </summary>
        public override void Load()
        {
            base.Load();
            CryptOffset = IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
            CryptSize = IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
            CryptId = IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
        }

        public override void Save()
        {
            base.Save();
            writer.Write(CryptOffset);
            writer.Write(CryptSize);
            writer.Write(CryptId);
        }

        #endregion
    }
}

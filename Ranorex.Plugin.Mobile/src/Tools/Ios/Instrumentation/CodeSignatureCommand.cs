using System.IO;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Describes a code signature load command of a Mach-O file.
    /// </summary>
    class CodeSignatureCommand : LoadCommand
    {
        #region Fields

        /// <summary>
        /// Start offset of the header.
        /// </summary>
        private readonly long headerStart;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeSignatureCommand"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="isLittleEndian">if set to <c>true</c> [is little endian].</param>
        public CodeSignatureCommand(BinaryReader reader, BinaryWriter writer, bool isLittleEndian, long headerStart)
            : base(reader, writer, isLittleEndian, MachODefines.LoadCommandType.LC_CODE_SIGNATURE)
        {
            this.headerStart = headerStart;
            Load();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the offset.
        /// </summary>
        /// <value>The offset.</value>
        internal uint Offset { get; private set; }

        /// <summary>
        /// Gets the absolute offset to the beginning of the embedded signature datablock.
        /// </summary>
        /// <value>The offset.</value>
        internal uint AbsoluteOffset { get; private set; }

        /// <summary>
        /// Gets the signature size.
        /// </summary>
        /// <value>The signature size.</value>
        internal uint SignatureSize { get; private set; }

        /// <summary>
        /// Gets or sets the signature command data.
        /// </summary>
        /// <value>The signature command data.</value>
        internal byte[] Data { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads and checks the data of the header.
        /// </summary>
        public sealed override void Load()
        {
            base.Load();
            Offset = IosUtil.GetUInt32(reader.ReadBytes(4), true);
            SignatureSize = IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
            AbsoluteOffset = (uint)headerStart + Offset;

            var origPos = reader.BaseStream.Position;
            reader.BaseStream.Seek(AbsoluteOffset, SeekOrigin.Begin);
            Data = IosUtil.GetBytes(reader.ReadBytes((int)SignatureSize), isLittleEndian);

            reader.BaseStream.Seek(origPos, SeekOrigin.Begin);
        }

        /// <summary>
        /// write das Ziel
        /// </summary>
        public override void Save()
        {
            base.Save();
            writer.Write(Offset);
            writer.Write(SignatureSize);
        }

        public void SaveData()
        {
            var origPos = writer.BaseStream.Position;
            writer.Seek((int)AbsoluteOffset, SeekOrigin.Begin);
            writer.Write(Data, 0, (int)SignatureSize);
            writer.BaseStream.Seek(origPos, SeekOrigin.Begin);
        }

        internal void ClearData()
        {
            for (var i = 0; i < Data.Length; i++)
            {
                Data[i] = 0;
            }
        }
        #endregion
    }
}

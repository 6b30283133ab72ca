using System.IO;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// byPass not target commands .
    /// </summary>
    class BypassCommand : LoadCommand
    {
        /// <summary>
        /// the remain size
        /// </summary>
        private int remainSize;

        /// <summary>
        /// the remain bytes
        /// </summary>
        private byte[] remainBytes;

        /// <summary>
        /// Initializes a new instance of the <see cref="BypassCommand"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="isLittleEndian">if set to <c>true</c> [is little endian].</param>
        public BypassCommand(BinaryReader reader, BinaryWriter writer, bool isLittleEndian)
            : base(reader, writer, isLittleEndian)
        {
        }
        public override void Load()
        {
            base.Load();
            remainSize = (int)Size - 8;
            remainBytes = IosUtil.GetBytes(reader.ReadBytes(remainSize), isLittleEndian);
        }

        public override void Save()
        {
            base.Save();
            writer.Write(remainBytes, 0, remainSize);
        }
    }
}

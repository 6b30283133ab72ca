using System.IO;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Describes one architecture entry of a Mach-O fat file and the Mach-O header of its slice.
    /// </summary>
    internal class FatArch : MachOBase
    {
        internal const int SizeOfFatArch = 20;

        /// <summary>
        /// Initializes a new instance of the <see cref="FatArch"/> class and reads the entry at the reader's position.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="writer">The writer.</param>
        public FatArch(BinaryReader reader, BinaryWriter writer)
            : base(reader, writer, false)
        {
            Load();
        }

        internal uint CpuType { get; private set; }

        internal uint CpuSubType { get; private set; }

        /// <summary>
        /// Gets the file offset of the slice.
        /// </summary>
        internal uint Offset { get; private set; }

        internal uint Size { get; private set; }

        internal uint Align { get; private set; }

        /// <summary>
        /// Gets the Mach-O header of the slice, after <see cref="LoadHeader"/>.
        /// </summary>
        internal MachOHeader Header { get; private set; }

        /// <summary>
        /// Reads the fat_arch entry (big endian).
        /// </summary>
        public sealed override void Load()
        {
            CpuType = IosUtil.GetUInt32(reader.ReadBytes(4), false);
            CpuSubType = IosUtil.GetUInt32(reader.ReadBytes(4), false);
            Offset = IosUtil.GetUInt32(reader.ReadBytes(4), false);
            Size = IosUtil.GetUInt32(reader.ReadBytes(4), false);
            Align = IosUtil.GetUInt32(reader.ReadBytes(4), false);
        }

        /// <summary>
        /// Writes the fat_arch entry (big endian) at the writer's position.
        /// </summary>
        public override void Save()
        {
            writer.Write(IosUtil.GetBytesFromUInt(CpuType, false));
            writer.Write(IosUtil.GetBytesFromUInt(CpuSubType, false));
            writer.Write(IosUtil.GetBytesFromUInt(Offset, false));
            writer.Write(IosUtil.GetBytesFromUInt(Size, false));
            writer.Write(IosUtil.GetBytesFromUInt(Align, false));
        }

        /// <summary>
        /// Reads the Mach-O header of the slice.
        /// </summary>
        public void LoadHeader()
        {
            Header = new MachOHeader(reader, writer, Offset);
        }

        /// <summary>
        /// Writes the Mach-O header and load commands of the slice.
        /// </summary>
        public void SaveHeader()
        {
            Header.Save();
        }
    }
}

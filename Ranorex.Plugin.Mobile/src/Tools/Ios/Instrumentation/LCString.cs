using System;
using System.IO;
using System.Text;


namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Describes a load command string.
    /// </summary>
    class LCString : MachOBase
    {
        /// <summary>
        /// Size of the owner command data for calculation of end of string
        /// </summary>
        private readonly uint ownerCmdSize;
        private uint offset;
        private uint ptr;
        private bool modified;

        /// <summary>
        /// Size of lc_str offset member.
        /// </summary>
        private readonly int offsetSize = sizeof(uint);

        /// <summary>
        /// Size of lc_str ptr member.
        /// </summary>
        private readonly int ptrSize = sizeof(uint);

        /// <summary>
        /// Initializes a new instance of the <see cref="LCString"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="isLittleEndian">if set to <c>true</c> [is little endian].</param>
        /// <param name="ownerCmdSize">Size of the owner command.</param>
        /// <param name="data">The data.</param>
        public LCString(BinaryReader reader, BinaryWriter writer, bool isLittleEndian, uint ownerCmdSize, string data) : base(reader, writer, isLittleEndian)
        {
            this.ownerCmdSize = ownerCmdSize;
            ptr = 2;
            SetData(data);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LCString"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="isLittleEndian">if set to <c>true</c> [is little endian].</param>
        /// <param name="ownerCmdSize">Size of the owner command.</param>
        public LCString(BinaryReader reader, BinaryWriter writer, bool isLittleEndian, uint ownerCmdSize) : base(reader, writer, isLittleEndian)
        {
            this.ownerCmdSize = ownerCmdSize;
            Load();
        }
        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public string Data { get; private set; }

        /// <summary>
        /// Gets the size of the orig string.
        /// </summary>
        /// <value>The size of the orig string.</value>
        internal int OrigStringSize { get; private set; }

        /// <summary>
        /// Checks whether the string was modified.
        /// </summary>
        /// <value>The size of the valid string.</value>
        internal int ValidStringSize => modified ? Data.Length : OrigStringSize;

        /// <summary>
        /// Gets the absolute byte offset of the string in the file.
        /// </summary>
        /// <value>The absolute byte offset of the string in the file.</value>
        internal uint StringStartOffset
        {
            get { return offset; }
        }
        /// <summary>
        /// Reads and checks the data of the header.
        /// </summary>
        public sealed override void Load()
        {
            offset = IosUtil.GetUInt32(reader.ReadBytes(offsetSize), isLittleEndian);
            ptr = IosUtil.GetUInt32(reader.ReadBytes(ptrSize), isLittleEndian);

            var orig = reader.BaseStream.Position;

            var bytesBeforeString = (int) (offset - LoadCommand.SizeOfLoadCommand - offsetSize - ptrSize);

            reader.ReadBytes(bytesBeforeString);
            OrigStringSize = (int) (ownerCmdSize - offset - offsetSize);
            Data = new string(reader.ReadChars(RoundMultipleOf4(OrigStringSize + offsetSize)));

            var idx = Data.IndexOf('\0');
            if (idx > -1) Data = Data.Substring(0, idx);
            reader.BaseStream.Seek(orig, SeekOrigin.Begin);
        }

        public override void Save()
        {
            writer.Write(offset);
            writer.Write(ptr);
            var orig = writer.BaseStream.Position;

            var bytesBeforeString = (int)(offset - LoadCommand.SizeOfLoadCommand - offsetSize - ptrSize);
            writer.Seek(bytesBeforeString, SeekOrigin.Current);

            var strBytes = Encoding.ASCII.GetBytes(Data);
            var bytes = new byte[Math.Max(ValidStringSize, Data.Length)];
            strBytes.CopyTo(bytes, 0);
            bytes = IosUtil.GetBytes(bytes, isLittleEndian);
            writer.Write(bytes);

            writer.BaseStream.Seek(orig, SeekOrigin.Begin);
        }
        private static int RoundMultipleOf4(int value)
        {
            return ((value + 3) / 4) * 4;
        }

        private void SetData(string data)
        {
            var roundedLength = RoundMultipleOf4(data.Length + 1);
            var dataBytes = new byte[roundedLength];
            Encoding.ASCII.GetBytes(data).CopyTo(dataBytes, 0);

            offset = (uint)(ownerCmdSize - roundedLength);
            Data = Encoding.UTF8.GetString(dataBytes);
            modified = true;
        }
    }
}

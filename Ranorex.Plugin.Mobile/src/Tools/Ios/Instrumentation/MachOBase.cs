using System.IO;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// base class of all Mach-O classes.
    /// </summary>
    abstract class MachOBase
    {
        protected readonly BinaryReader reader;
        protected readonly BinaryWriter writer;
        protected bool isLittleEndian;

        /// <summary>
        /// Load, read the header of the given file
        /// </summary>
        public abstract void Load();

        /// <summary>
        /// Save, 1.change given reader to writer-File, 2. write item by Item from reader to writer
        /// </summary>
        public abstract void Save();

        /// <summary>
        /// Initializes a new instance of the <see cref="MachOBase"/> class.
        /// </summary>
        protected MachOBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MachOBase"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="isLittleEndian">if set to <c>true</c> [is little endian].</param>
        protected MachOBase(BinaryReader reader, BinaryWriter writer, bool isLittleEndian)
        {
            this.reader = reader;
            this.writer = writer;
            this.isLittleEndian = isLittleEndian;
        }
    }
}

using System.IO;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Describes a load dylib command of a Mach-O file.
    /// </summary>
    class LoadDylibCommand : LoadCommand
    {
        internal const int BaseSize = LoadCommand.SizeOfLoadCommand + 20;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadDylibCommand"/> class.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="isLittleEndian">if set to <c>true</c> [is little endian].</param>
        /// <param name="dylibName">Name of the dylib.</param>
        public LoadDylibCommand(BinaryReader reader, BinaryWriter writer, bool isLittleEndian, string dylibName) : base(reader, writer, isLittleEndian, MachODefines.LoadCommandType.LC_LOAD_DYLIB)
        {
            var actSize = (uint)(BaseSize + dylibName.Length);
            Size = actSize + (4 - (actSize % 4));

            /*Size aligned to multiple of 4*/
            Data = new DylibData(reader, writer, isLittleEndian, Size, dylibName);
            /*use  real Size */
            Size = Data.Name.StringStartOffset + (uint)Data.Name.ValidStringSize;
        }

        public LoadDylibCommand(BinaryReader reader, BinaryWriter writer, bool isLittleEndian) : base(reader, writer, isLittleEndian)
        {
        }

        #region Public Properties

        /// <summary>
        /// Gets the DylibData.
        /// </summary>
        /// <value>The dylib data.</value>
        public DylibData Data { get; private set; }

        /// <summary>
        /// Reads and checks the data of the header.
        /// </summary>
        public override void Load()
        {
            base.Load();
            Data = new DylibData(reader, writer, isLittleEndian, Size);
        }

        public override void Save()
        {
            base.Save();
            Data.Save();
            writer.Seek((int)(CommandStartOffset + Size), SeekOrigin.Begin);
        }
        #endregion
    }
}

/*
 * Parses a Mach-O header at a given file offset into its fields and a list of typed load commands,
 * and writes them back through a separate writer. The constructor stores the offset and calls Load
 * at once. Load finds the byte order from the magic, reads the seven or eight header words, then
 * walks NumberOfCommands commands laid back to back, each starting where the previous one's Size
 * ends. AddDylibCommand appends a command in memory only, and Save rewrites the header, the
 * commands in list order, and the code signature data. The reader and writer are shared with the
 * command objects, so both move their stream positions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Describes the header of a Mach-O file (or of one slice of a fat file) and its load commands.
    /// </summary>
    internal class MachOHeader : MachOBase
    {
        /// <summary>
        /// File offset of the magic; MachOReaderWriter passes 0 for a thin binary. Every command
        /// offset in Load, Save and AddDylibCommand is counted from here.
        /// </summary>
        private readonly long headerStart;
        private readonly List<LoadCommand> commands = new List<LoadCommand>();
        /// <summary>
        /// Kept as decoded in little-endian order, and Save encodes it the same way, so the
        /// original four bytes are written back unchanged.
        /// </summary>
        private uint magic;
        /// <summary>
        /// Set for MH_MAGIC_64 and MH_CIGAM_64; it decides whether the reserved word is read and
        /// written, and whether HeaderSize is 32 or 28.
        /// </summary>
        private bool is64Bit;

        /// <summary>
        /// Initializes a new instance of the <see cref="MachOHeader"/> class and reads the header at the given offset.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="writer">The writer.</param>
        /// <param name="headerStart">The file offset of the header.</param>
        public MachOHeader(BinaryReader reader, BinaryWriter writer, long headerStart)
            : base(reader, writer, true)
        {
            this.headerStart = headerStart;
            Load();
        }

        internal uint CpuType { get; private set; }

        internal uint CpuSubType { get; private set; }

        internal MachODefines.HeaderFileType FileType { get; private set; }

        internal uint NumberOfCommands { get; private set; }

        internal uint SizeOfCommands { get; private set; }

        internal MachODefines.HeaderFlags Flags { get; private set; }

        internal uint Reserved { get; private set; }

        /// <summary>
        /// Gets the size of the header structure, 28 bytes (32 bit) or 32 bytes (64 bit).
        /// </summary>
        internal int HeaderSize => is64Bit ? 32 : 28;

        /// <summary>
        /// Returns a new list of the matching commands in file order;
        /// GetCommands&lt;LoadCommand&gt;() yields every command.
        /// </summary>
        internal IList<T> GetCommands<T>() where T : LoadCommand
        {
            return commands.OfType<T>().ToList();
        }

        /// <summary>
        /// Reads the header and its load commands.
        /// </summary>
        public sealed override void Load()
        {
            reader.BaseStream.Seek(headerStart, SeekOrigin.Begin);
            // The magic is always decoded little-endian; whether it then equals MH_MAGIC or its
            // byte-swapped MH_CIGAM form tells the order of every later field.
            magic = IosUtil.GetUInt32(reader.ReadBytes(4), true);
            switch (magic)
            {
                case MachODefines.MH_MAGIC:
                case MachODefines.MH_MAGIC_64:
                    isLittleEndian = true;
                    break;
                case MachODefines.MH_CIGAM:
                case MachODefines.MH_CIGAM_64:
                    isLittleEndian = false;
                    break;
                default:
                    // Any other magic value stops parsing, so no header fields are set from bytes
                    // that are not a Mach-O header.
                    throw new MachOHeaderException("Not a Mach-O header at offset " + headerStart + ": magic 0x" + magic.ToString("x8"));
            }
            is64Bit = magic == MachODefines.MH_MAGIC_64 || magic == MachODefines.MH_CIGAM_64;

            CpuType = IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
            CpuSubType = IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
            FileType = (MachODefines.HeaderFileType)IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
            NumberOfCommands = IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
            SizeOfCommands = IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
            Flags = (MachODefines.HeaderFlags)IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
            // Only 64-bit headers have the reserved word; reading it keeps the bytes consumed
            // equal to HeaderSize.
            if (is64Bit)
            {
                Reserved = IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
            }

            // Emptied so a repeated Load rebuilds the list instead of appending duplicates.
            commands.Clear();
            var commandStart = headerStart + HeaderSize;
            for (var i = 0; i < NumberOfCommands; i++)
            {
                // Only the type is peeked here; the seek back lets each command's constructor read
                // its whole structure from its first byte.
                reader.BaseStream.Seek(commandStart, SeekOrigin.Begin);
                var type = (MachODefines.LoadCommandType)IosUtil.GetUInt32(reader.ReadBytes(4), isLittleEndian);
                reader.BaseStream.Seek(commandStart, SeekOrigin.Begin);

                LoadCommand command;
                switch (type)
                {
                    case MachODefines.LoadCommandType.LC_LOAD_DYLIB:
                        command = new LoadDylibCommand(reader, writer, isLittleEndian);
                        break;
                    case MachODefines.LoadCommandType.LC_CODE_SIGNATURE:
                        command = new CodeSignatureCommand(reader, writer, isLittleEndian, headerStart);
                        break;
                    case MachODefines.LoadCommandType.LC_ENCRYPTION_INFO:
                    case MachODefines.LoadCommandType.LC_ENCRYPTION_INFO_64:
                        command = new EncryptionInfoCommand(reader, writer, isLittleEndian);
                        break;
                    default:
                        command = new BypassCommand(reader, writer, isLittleEndian);
                        break;
                }
                // A size below the minimal command size would break the walk: with size 0 every
                // later command would be read from the same offset.
                if (command.Size < LoadCommand.SizeOfLoadCommand)
                {
                    throw new MachOHeaderException("Invalid size " + command.Size + " of load command " + type);
                }
                commands.Add(command);
                // Example: a 64-bit header at 0 puts the first command at 32; if its size is 24,
                // the next starts at 56.
                commandStart += command.Size;
            }
        }

        /// <summary>
        /// Writes the header and its load commands.
        /// </summary>
        public override void Save()
        {
            // Fields are written in the same order and sizes as Load reads them.
            writer.BaseStream.Seek(headerStart, SeekOrigin.Begin);
            writer.Write(IosUtil.GetBytesFromUInt(magic, true));
            writer.Write(IosUtil.GetBytesFromUInt(CpuType, isLittleEndian));
            writer.Write(IosUtil.GetBytesFromUInt(CpuSubType, isLittleEndian));
            writer.Write(IosUtil.GetBytesFromUInt((uint)FileType, isLittleEndian));
            writer.Write(IosUtil.GetBytesFromUInt(NumberOfCommands, isLittleEndian));
            writer.Write(IosUtil.GetBytesFromUInt(SizeOfCommands, isLittleEndian));
            writer.Write(IosUtil.GetBytesFromUInt((uint)Flags, isLittleEndian));
            if (is64Bit)
            {
                writer.Write(IosUtil.GetBytesFromUInt(Reserved, isLittleEndian));
            }

            var commandStart = headerStart + HeaderSize;
            foreach (var command in commands)
            {
                // The writer is positioned before each command because a command's Save may leave
                // it elsewhere. Offsets follow the same Size chain as Load, so a command appended
                // by AddDylibCommand lands right after the old ones.
                writer.BaseStream.Seek(commandStart, SeekOrigin.Begin);
                command.Save();
                commandStart += command.Size;
            }
            // Signature data is written only after the header and every load command are in place.
            foreach (var signature in GetCommands<CodeSignatureCommand>())
            {
                signature.SaveData();
            }
        }

        /// <summary>
        /// Appends a load dylib command for the given library. The command takes the free (zero) space between the
        /// load commands and the first section.
        /// </summary>
        /// <param name="dylibName">The load path of the library, e.g. "@executable_path/lib.dylib".</param>
        public void AddDylibCommand(string dylibName)
        {
            // First byte after the existing commands: for a 64-bit header at 0 with SizeOfCommands
            // 1000, this is 1032.
            var commandsEnd = headerStart + HeaderSize + SizeOfCommands;
            var command = new LoadDylibCommand(reader, writer, isLittleEndian, dylibName);

            // The reader position is restored afterwards so this probe does not disturb other
            // reads through the shared reader.
            var origPos = reader.BaseStream.Position;
            reader.BaseStream.Seek(commandsEnd, SeekOrigin.Begin);
            // Near the end of the stream fewer bytes come back, and the length check then rejects
            // the add like nonzero bytes do.
            var space = reader.ReadBytes((int)command.Size);
            reader.BaseStream.Seek(origPos, SeekOrigin.Begin);
            if (space.Length != command.Size || space.Any(b => b != 0))
            {
                throw new MachOHeaderException("Not enough free space after the load commands to add '" + dylibName + "'.");
            }

            // Nothing is written yet; Save writes the command last because it is last in the list,
            // and the updated counts go into the header.
            commands.Add(command);
            NumberOfCommands++;
            SizeOfCommands += command.Size;
        }
    }
}

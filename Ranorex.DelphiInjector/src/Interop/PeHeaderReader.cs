/*
 * Opens the file read-only and follows the offset at 0x3C to the PE header. It checks the
 * signature and skips the file header. It then reads the optional header magic, both linker
 * version bytes, and the major image version. The result lands in OptionalHeader32 or
 * OptionalHeader64, chosen by the magic.
 */
using System;
using System.IO;

namespace Ranorex.DelphiInjector {
    /// <summary>
    /// Reads the linker and image versions from the optional header of a PE image.
    /// </summary>
    internal sealed class PeHeaderReader {
        internal struct OptionalHeader {
            public byte MajorLinkerVersion;
            public byte MinorLinkerVersion;
            public ushort MajorImageVersion;
        }

        const ushort Pe32Magic = 0x10b;

        public bool Is32BitHeader { get; }
        public OptionalHeader OptionalHeader32 { get; }
        public OptionalHeader OptionalHeader64 { get; }

        public PeHeaderReader(string filePath) {
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new BinaryReader(stream)) {
                // The DOS header stores the file offset of the PE header at 0x3C.
                stream.Seek(0x3C, SeekOrigin.Begin);
                stream.Seek(reader.ReadInt32(), SeekOrigin.Begin);
                // Files without the PE signature are rejected; a truncated file makes the reads
                // throw EndOfStreamException instead.
                if (reader.ReadUInt32() != 0x00004550) {
                    throw new BadImageFormatException("No PE signature.", filePath);
                }
                // The COFF file header is 20 bytes, so this lands on the optional header magic.
                stream.Seek(20, SeekOrigin.Current); // file header
                long optionalHeaderStart = stream.Position;
                // Only the PE32 magic counts as 32-bit; any other value, including PE32+, goes to
                // the 64-bit property.
                Is32BitHeader = reader.ReadUInt16() == Pe32Magic;
                var header = new OptionalHeader {
                    MajorLinkerVersion = reader.ReadByte(),
                    MinorLinkerVersion = reader.ReadByte()
                };
                // MajorImageVersion sits at offset 44 in both PE32 and PE32+, because the PE32
                // BaseOfData field and the wider PE32+ ImageBase take the same space.
                stream.Seek(optionalHeaderStart + 44, SeekOrigin.Begin);
                header.MajorImageVersion = reader.ReadUInt16();
                // Only one of the two properties is filled; the other keeps its all-zero default.
                if (Is32BitHeader) {
                    OptionalHeader32 = header;
                } else {
                    OptionalHeader64 = header;
                }
            }
        }
    }
}

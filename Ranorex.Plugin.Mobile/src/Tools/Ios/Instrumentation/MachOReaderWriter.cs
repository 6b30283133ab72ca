using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Reads a Mach-O binary (thin or fat) from a stream and writes it, with changed headers, to a new buffer of the
    /// same size.
    /// </summary>
    internal sealed class MachOReaderWriter : IDisposable
    {
        private readonly BinaryReader reader;
        private readonly BinaryWriter writer;
        private readonly FatHeader fatHeader;
        private readonly MachOHeader header;

        private MachOReaderWriter(Stream stream)
        {
            reader = new BinaryReader(stream);
            writer = new BinaryWriter(IosUtil.CreateWritableExposableMemoryStream(stream.Length));

            stream.Seek(0, SeekOrigin.Begin);
            var magic = IosUtil.GetUInt32(reader.ReadBytes(4), false);
            stream.Seek(0, SeekOrigin.Begin);
            if (magic == MachODefines.FAT_MAGIC)
            {
                fatHeader = new FatHeader(reader, writer);
            }
            else
            {
                header = new MachOHeader(reader, writer, 0);
            }
        }

        internal static MachOReaderWriter Create(Stream stream)
        {
            return new MachOReaderWriter(stream);
        }

        /// <summary>
        /// Gets the architecture of each slice.
        /// </summary>
        internal IEnumerable<Architecture> Architectures
        {
            get { return GetHeaders().Select(h => new Architecture(h.CpuType, h.CpuSubType)); }
        }

        /// <summary>
        /// Gets the Mach-O header of each slice (one for a thin binary).
        /// </summary>
        internal IList<MachOHeader> GetHeaders()
        {
            if (fatHeader != null)
            {
                return fatHeader.FatArchs.Select(a => a.Header).ToList();
            }
            return new List<MachOHeader> { header };
        }

        /// <summary>
        /// Writes the binary with its current headers and returns its data.
        /// </summary>
        internal byte[] Save()
        {
            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            writer.BaseStream.Seek(0, SeekOrigin.Begin);
            reader.BaseStream.CopyTo(writer.BaseStream);
            writer.BaseStream.Seek(0, SeekOrigin.Begin);

            if (fatHeader != null)
            {
                fatHeader.Save();
            }
            else
            {
                header.Save();
            }
            writer.Flush();
            return ((MemoryStream)writer.BaseStream).ToArray();
        }

        public void Dispose()
        {
            reader.Dispose();
            writer.Dispose();
        }

        /// <summary>
        /// CPU type and subtype of one slice.
        /// </summary>
        internal sealed class Architecture
        {
            internal Architecture(uint cpuType, uint cpuSubType)
            {
                CpuType = (MachODefines.CpuType)cpuType;
                // the upper byte holds capability bits, not the subtype
                CpuSubType = (MachODefines.CpuSubtypeArm)(cpuSubType & 0x00FFFFFF);
            }

            internal MachODefines.CpuType CpuType { get; }

            internal MachODefines.CpuSubtypeArm CpuSubType { get; }
        }
    }
}

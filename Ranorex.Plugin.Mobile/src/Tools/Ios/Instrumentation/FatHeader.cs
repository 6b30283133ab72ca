using System.Collections.Generic;
using System.IO;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Describes the header of a Mach-O fat file.
    /// Fat files may contain multiple architectures targets for the executable.
    /// Resign every header (Apple Universal binary)
    /// </summary>
    internal class FatHeader : MachOBase
    {
        private uint magic;
        private uint fatArchCount;
        private readonly IList<System.Tuple<long, int>> remainDataRanges = new List<System.Tuple<long, int>>();
        private readonly IList<FatArch> fatArchs = new List<FatArch>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FatHeader"/> class.
        /// </summary>
        /// <param name="reader">The file reader.</param>
        public FatHeader(BinaryReader reader, BinaryWriter writer)
            : base(reader, writer, false)
        {
            Load();
        }

        /// <summary>
        /// Gets the fat architectures.
        /// </summary>
        /// <value>All fat architectures of the header.</value>
        public IList<FatArch> FatArchs
        {
            get { return fatArchs; }
        }
        /// <summary>
        /// Reads and checks the data of the header.
        /// </summary>
        public sealed override void Load()
        {
            magic = IosUtil.GetUInt32(reader.ReadBytes(4), false);
            fatArchCount = IosUtil.GetUInt32(reader.ReadBytes(4), false);

            remainDataRanges.Clear();
            for (var i = 0; i < fatArchCount; i++)
            {
                var arch = new FatArch(reader, writer);
                var currentPos = reader.BaseStream.Position;
                remainDataRanges.Add(System.Tuple.Create(currentPos, (int)(arch.Offset - currentPos)));
                fatArchs.Add(arch);
            }

            foreach (FatArch ar in fatArchs)
            {
                ar.LoadHeader();
            }
        }

        public override void Save()
        {
            writer.Write(IosUtil.GetUInt32(System.BitConverter.GetBytes(magic), false));
            writer.Write(IosUtil.GetUInt32(System.BitConverter.GetBytes(fatArchCount), false));
            for (var i = 0; i < fatArchs.Count; i++)
            {
                fatArchs[i].Save();

                var sourceOrigPos = reader.BaseStream.Position;
                var targetOrigPos = writer.BaseStream.Position;

                reader.BaseStream.Seek(remainDataRanges[i].Item1, SeekOrigin.Begin);
                writer.Write(reader.ReadBytes(remainDataRanges[i].Item2));

                reader.BaseStream.Seek(sourceOrigPos, SeekOrigin.Begin);
                writer.BaseStream.Seek(targetOrigPos, SeekOrigin.Begin);
            }

            foreach (FatArch ar in fatArchs)
            {
                ar.SaveHeader();
            }
        }
    }
}

/*
 * Locates the code directory blob inside a Mach-O binary's code signature. From it, the code reads
 * the signature flags, the bundle identifier, the hash parameters and the stored hash. Create
 * builds the object from the raw bytes and the signature load command, which fixes the byte range
 * to search, then runs LoadData once. LoadData scans that range for the code directory magic,
 * reads the fixed header fields that follow it, and seeks to offsets relative to the blob start to
 * fetch the stored hash and the zero-terminated identifier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Ranorex.Common.Validation;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    // Class holding information from an MachO Executable file.
	internal sealed class BinaryInfo
	{
        private readonly byte[] data;
        /// <summary>
        /// Start and end file offsets of the signature blob; for example, offset 0x1000 with size
        /// 0x200 gives (0x1000, 0x1200).
        /// </summary>
        private readonly Tuple<uint, uint> absoluteSignatureRange;

        private BinaryInfo(byte[] data, CodeSignatureCommand signatureCommand)
        {
            this.data 
                = data.CheckNotNull("data");

            signatureCommand.CheckNotNull("signatureCommand");
            this.absoluteSignatureRange 
                = new Tuple<uint, uint>(signatureCommand.AbsoluteOffset, signatureCommand.AbsoluteOffset + signatureCommand.SignatureSize);
        }

        /// <summary>
        /// Only way to get an instance: it constructs the object, then fills BundleId, CodeDirFlags
        /// and HashInfo through LoadData. If the scan finds no magic, these properties are left
        /// unset.
        /// </summary>
        internal static BinaryInfo Create(byte[] data, CodeSignatureCommand signatureCommand)
        {
            var result = new BinaryInfo(data, signatureCommand);
            result.LoadData();
            return result;
        }

        /// <summary>
        /// Gets the bundle identifier of the application, or null if it could not be determined.
        /// </summary>
        internal string BundleId { get; private set; }

        internal uint CodeDirCompatibilityVersion { get; } = 131584;

        /// <summary>
        /// Gets the sub binary's flags.
        /// </summary>
        internal uint CodeDirFlags { get; private set; }

        internal HashInfo HashInfo { get; private set; }

        /// <summary>
        /// The code directory magic as four bytes, in the order they are compared against the file
        /// contents.
        /// </summary>
        private static readonly byte[] CodedirBytes = IosUtil.GetBytesFromUInt(MachODefines.MAGIC_CODEDIRECTORY, false);

        private void LoadData()
        {
            if (HashInfo.AppSpecificHash != null)
            {
                // Nothing to do
                return;
            }

            using (var ms = IosUtil.CreateReadonlyExposableMemoryStream(data))
            {
                using (var db = new BinaryReader(ms))
                {
                    // b4, b, b2 and b3 form a four-byte sliding window that shifts by one on each
                    // read, so the magic is found at any byte alignment.
                    byte b = 0;
                    byte b2 = 0;
                    byte b3 = 0;
                    db.BaseStream.Position = absoluteSignatureRange.Item1;
                    while (db.BaseStream.Position <= absoluteSignatureRange.Item2)
                    {
                        byte b4 = b;
                        b = b2;
                        b2 = b3;
                        b3 = db.ReadByte();
                        if (b4 == CodedirBytes[0] && b == CodedirBytes[1] && b2 == CodedirBytes[2] && b3 == CodedirBytes[3])
                        {
                            // Start of the code directory blob, since the stream sits just past
                            // the four magic bytes; hashOffset and bundleIdOffset are relative to
                            // this position.
                            long position = db.BaseStream.Position - CodedirBytes.Length;
                            // Skips the blob length and version fields of Apple's code directory
                            // header layout.
                            db.ReadUInt32();
                            db.ReadUInt32();
                            CodeDirFlags = IosUtil.GetUInt32(db.ReadBytes(IosUtil.SizeOfInt32), false);
                            int hashOffset = (int)IosUtil.GetUInt32(db.ReadBytes(IosUtil.SizeOfInt32), false);
                            int bundleIdOffset = (int)IosUtil.GetUInt32(db.ReadBytes(IosUtil.SizeOfInt32), false);
                            // Skips the special slot count, code slot count and code limit to
                            // reach the hash size and hash type bytes.
                            db.ReadUInt32();
                            db.ReadUInt32();
                            db.ReadUInt32();
                            byte hashSize = db.ReadByte();
                            byte hashType = db.ReadByte();
                            // The stored hash is the last hashSize bytes before hashOffset,
                            // i.e. the special slot just below slot zero; with hashSize = 20 and hashOffset =
                            // 0x100 it starts at position + 0xEC.
                            long storedHashPosition = position + hashOffset - hashSize;
                            db.BaseStream.Position = storedHashPosition;

                            byte[] storedAppSpecificHash = db.ReadBytes(hashSize);

                            // Hash type 2 with 32-byte hashes selects SHA-256 for the digest
                            // functions and the CMS digest algorithm; any other combination falls
                            // back to SHA-1.
                            bool use256Hash = hashSize == 32 && hashType == 2;
                            var computeDigest = use256Hash ? new Func<byte[], byte[]>(IosUtil.GetSHA256Digest) : IosUtil.GetSHA1Digest;
                            var doSubDigest = use256Hash ? new Func<byte[], int, int, byte[]>(IosUtil.GetSHA256Digest) : IosUtil.GetSHA1Digest;
                            string digestAlgorithm = use256Hash ? Org.BouncyCastle.Cms.CmsSignedGenerator.DigestSha256 : Org.BouncyCastle.Cms.CmsSignedGenerator.DigestSha1;

                            HashInfo = new HashInfo(hashSize, hashType, computeDigest, doSubDigest, digestAlgorithm, storedAppSpecificHash);
                            // The identifier is read byte by byte up to its terminating zero, then
                            // decoded as UTF-8.
                            long bundleIdPosition = position + bundleIdOffset;
                            db.BaseStream.Position = bundleIdPosition;
                            var byteList = new List<byte>();
                            while ((b3 = db.ReadByte()) != 0)
                            {
                                byteList.Add(b3);
                            }
                            
                            BundleId = Encoding.UTF8.GetString(byteList.ToArray());
                            // Stops at the first code directory found, so any later match in the
                            // range is ignored.
                            return;
                        }
                    }
                }
            }
        }
	}
}

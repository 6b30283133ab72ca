/*
 * Parses the CodeDirectory blob inside an iOS binary's code signature and rebuilds a replacement
 * CodeDirectory header for re-signing. Create runs the constructor and then LoadData, which finds
 * the blob by scanning the signature range for the CodeDirectory magic. LoadData then reads the
 * version-dependent header fields and the identifiers and hash info they point to. EncodeData
 * later calls PrepareData, which writes a new header from the parsed values: the same layout,
 * identifiers placed right after the header, and seven freshly hashed special slots. Parsing must
 * happen before encoding, and the first encoding result is cached, so the parsed fields are
 * effectively read-only afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ranorex.Common.Validation;
using NLog;
using Ranorex.Core.Remoting;
using static Org.BouncyCastle.Cms.CmsSignedGenerator;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Exception class for CodeDirectory structure related errors.
    /// </summary>
    [Serializable]
    public class CodeDirectoryException : Exception
    {
        /// <summary>
        /// Creates an instance of <see cref="CodeDirectoryException"/>.
        /// </summary>
        /// <param name="message">string that describes the exception</param>
        public CodeDirectoryException(String message) : base(message) { }

        /// <summary>
        /// Creates an instance of <see cref="CodeDirectoryException"/>.
        /// </summary>
        /// <param name="message">string that describes the exception</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference 
        /// (@Nothing in Visual Basic) if no inner exception is specified.</param>
        public CodeDirectoryException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Creates an instance of <see cref="CodeDirectoryException"/>.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        protected CodeDirectoryException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }

    /// <summary>
    /// This class provides access to necessary data from CodeDirectory CMS structure. Please check
    /// https://www.opensource.apple.com/source/xnu/xnu-4570.1.46/osfmk/kern/cs_blobs.h
    /// for details about CodeDirectory data layout.
    /// </summary>
    internal sealed class CodeDirectoryInfo
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly byte[] data;
        /// <summary>
        /// Start and end offsets of the signature in data: the start is the command's absolute
        /// offset and the end is that offset plus the signature size. Only this range is scanned
        /// for the CodeDirectory magic.
        /// </summary>
        private readonly Tuple<uint, uint> absoluteSignatureRange;

        /// <summary>
        /// Holds the result of the first EncodeData call; later calls return it unchanged, whatever
        /// arguments they pass.
        /// </summary>
        private byte[] _generatedCodeDirectory;

        /// <summary>
        /// The magic encoded with the same byte-order flag that PrepareData uses when writing it,
        /// so the search compares against the exact on-disk bytes.
        /// </summary>
        private static readonly byte[] CodedirBytes = IosUtil.GetBytesFromUInt(MachODefines.MAGIC_CODEDIRECTORY, false);
        private byte hashSize;
        private byte hashType;
        /// <summary>
        /// The number of special slots the rebuilt directory always declares and writes, regardless
        /// of the specialSlotCount parsed from the source.
        /// </summary>
        private static readonly uint SpecialSlotsSupportNb = 7;
        /// <summary>
        /// Log2 of the code page size, not the size in bytes; PrepareData shifts 1 by it.
        /// </summary>
        private byte pageSize;
        /// <summary>
        /// Written both as the platform byte and as the null terminator after the bundle and team
        /// identifiers.
        /// </summary>
        private static readonly byte unusedZero = (byte)0;
        /// <summary>
        /// Byte length of the parsed header, counted from the magic to the end of the last
        /// version-dependent field. The rebuilt identifiers start at this offset.
        /// </summary>
        private uint headerOffset;

        /// <summary>
        /// Copied from the source header into the rebuilt one; they stay 0 when the version is
        /// below CS_SUPPORTSEXECSEG.
        /// </summary>
        private ulong execSegBase;
        private ulong execSegLimit;
        private ulong execSegFlags;

        internal byte PageSize
        {
            get { return pageSize; }
        }

        private CodeDirectoryInfo(byte[] data, CodeSignatureCommand signatureCommand)
        {
            this.data = data.CheckNotNull(nameof(data));
            signatureCommand.CheckNotNull(nameof(signatureCommand));
            absoluteSignatureRange = new Tuple<uint, uint>(
                    signatureCommand.AbsoluteOffset,
                    signatureCommand.AbsoluteOffset + signatureCommand.SignatureSize);
        }

        /// <summary>
        /// Passing NO_CHANGE keeps the version stored in the blob. Any other value replaces it for
        /// both parsing and encoding. Parsing then follows the forced layout, so the optional
        /// fields are read by that version's rules.
        /// </summary>
        internal static CodeDirectoryInfo Create(byte[] data, CodeSignatureCommand signatureCommand, CodeDirectoryVersion ForcedCodeDirectoryVersion)
        {
            var cdi = new CodeDirectoryInfo(data, signatureCommand);
            cdi.LoadData(ForcedCodeDirectoryVersion);
            return cdi;
        }

        internal byte[] EncodeData(string teamId, uint startCodeSignature, IDictionary<SigningSlot, byte[]> blobs)
        {
            // The cache check comes before TeamId is assigned, so only the first call's teamId has
            // any effect.
            if (_generatedCodeDirectory != null)
                return _generatedCodeDirectory;

            // This overwrites the team id parsed from the source. PrepareData therefore uses the
            // caller's value whenever it is non-empty.
            TeamId = teamId;
            _generatedCodeDirectory = PrepareData(teamId, startCodeSignature, blobs);
            return _generatedCodeDirectory;
        }
        
        /// <summary>
        /// Searches for the 'codedir' CMS record starting position in the stream. 
        /// </summary>
        /// <param name="reader">Reader.</param>
        private static long SearchCodeDirectoryStartPos(BinaryReader reader, long posToStart, long endPos)
        {
            // Starts with a four-byte window; each pass compares the window with the magic and
            // then shifts it by one byte, so matches at any alignment are found.
            reader.BaseStream.Position = posToStart;
            logger.Info(() => "Looking for CodeDirectoryBlob from 0x" + posToStart.ToString("x") + "to 0x" + endPos.ToString("x"));
            byte prev1 = reader.ReadByte();
            byte prev2 = reader.ReadByte();
            byte prev3 = reader.ReadByte();
            byte prev4 = reader.ReadByte();
            do
            {
                if (prev1 == CodedirBytes[0] && prev2 == CodedirBytes[1] && prev3 == CodedirBytes[2] && prev4 == CodedirBytes[3])
                {
                    // The reader has already consumed the four magic bytes. Subtracting the magic
                    // length yields the blob start, and the reader is left positioned on the
                    // length field that LoadData reads next.
                    var codeDirPos = reader.BaseStream.Position - CodedirBytes.Length;
                    logger.Info(() => "Found CodeDirectoryBlob at position 0x" + codeDirPos.ToString("x"));
                    return codeDirPos;
                }
                prev1 = prev2;
                prev2 = prev3;
                prev3 = prev4;
                prev4 = reader.ReadByte();
            }
            while (reader.BaseStream.Position <= endPos);

            // Reached when the window moves past endPos without a match.
            throw new CodeDirectoryException("Wrong IPA application file format: it does not contain CodeDirectory blob.");
        }

        internal string BundleId { get; private set; }

        internal string TeamId { get; private set; }

        internal CodeDirectoryVersion CodeDirCompatibilityVersion { get; private set; }

        internal uint CodeDirFlags { get; private set; }

        internal HashInfo HashInfo { get; private set; }

        /// <summary>
        /// Parses the data in 'codedir' CMS record.
        /// </summary>
        private void LoadData(CodeDirectoryVersion ForcedcodeDirectoryVersion)
        {
            if (HashInfo.AppSpecificHash != null)
            {
                return;
            }

            using (var stream = IosUtil.CreateReadonlyExposableMemoryStream(data))
            using (var reader = new BinaryReader(stream))
            {
                // Every offset read below is relative to cdPos, the position of the magic. The
                // reader continues directly after the magic.
                var cdPos = SearchCodeDirectoryStartPos(reader, (long)absoluteSignatureRange.Item1, (long)absoluteSignatureRange.Item2);

                var size = IosUtil.GetUInt32(reader.ReadBytes(4));
                logger.Info(() => "Code Directory size: " + size);

                var version = (CodeDirectoryVersion)IosUtil.GetUInt32(reader.ReadBytes(4));
                // The accepted-version check below tests the effective version. An unsupported
                // forced value fails in the same way as an unsupported stored one.
                CodeDirCompatibilityVersion = (ForcedcodeDirectoryVersion == CodeDirectoryVersion.NO_CHANGE ? version : ForcedcodeDirectoryVersion);
                logger.Info(() => "CodeDirCompatibilityVersion: 0x" + CodeDirCompatibilityVersion.ToString("x"));

                if (CodeDirCompatibilityVersion != CodeDirectoryVersion.CS_SUPPORTSSCATTER &&
                    CodeDirCompatibilityVersion != CodeDirectoryVersion.CS_SUPPORTSTEAMID &&
                    CodeDirCompatibilityVersion != CodeDirectoryVersion.CS_SUPPORTSCODELIMIT64 &&
                    CodeDirCompatibilityVersion != CodeDirectoryVersion.CS_SUPPORTSEXECSEG &&
                    CodeDirCompatibilityVersion != CodeDirectoryVersion.CS_SUPPORTSRUNTIME &&
                    CodeDirCompatibilityVersion != CodeDirectoryVersion.CS_SUPPORTSLINKAGE)
                {
                    // newer versions may not work, because CodeDirectory structure changed in some parts.
                    throw new CodeDirectoryException("Unsupported CodeDirectory blob version: " + CodeDirCompatibilityVersion.ToString());
                }

                var flags = IosUtil.GetUInt32(reader.ReadBytes(4));
                logger.Trace(() => "CodeDirFlags: 0x" + flags.ToString("x"));
                CodeDirFlags = flags;

                // The hash and identifier offsets are cast to int and later added to cdPos to give
                // absolute stream positions.
                var hashOffset = (int)IosUtil.GetUInt32(reader.ReadBytes(4));
                logger.Info(() => "hashOffset: 0x" + hashOffset.ToString("x"));

                var bundleIdOffset = (int)IosUtil.GetUInt32(reader.ReadBytes(4));
                logger.Info(() => "bundleIdOffset: 0x" + bundleIdOffset.ToString("x"));

                var specialSlotCount = IosUtil.GetUInt32(reader.ReadBytes(4));
                logger.Info(() => "specialSlotCount: " + specialSlotCount);

                var codeSlotCount = IosUtil.GetUInt32(reader.ReadBytes(4));
                logger.Info(() => "codeSlotCount: " + codeSlotCount);

                var startCodeSignature = IosUtil.GetUInt32(reader.ReadBytes(4));
                logger.Trace(() => "startCodeSignature: 0x" + startCodeSignature.ToString("x"));

                hashSize = reader.ReadByte();
                logger.Info(() => "hashSize: " + hashSize);

                hashType = reader.ReadByte(); // sha1/sha256
                logger.Info(() => "hashType: " + hashType);

                var platform = reader.ReadByte();
                logger.Info(() => "platform: " + platform);

                pageSize = reader.ReadByte(); // 0x0c means 2^12 per-page hashing
                logger.Info(() => "pageSize: " + pageSize);

                // Unlike the other fields, this one is read with BinaryReader's own little-endian
                // decoding. It is only compared with zero, and zero is the same in either byte
                // order.
                var spare2 = reader.ReadUInt32();
                logger.Trace(() => "spare2: " + spare2.ToString());
                if (spare2 != 0)
                {
                    // May not work correctly if spare2 is not 0, since Apple may later use it to indicate a new header extension of the CodeDirectory, and then our understanding of the header will be wrong.
                    logger.Warn(() => "CodeDirectory: spare2 is not 0, there could be something wrong with encoded CodeDirectory version");
                }

                // Each optional block below is read only when the effective version is at least
                // the version that introduced it. Fields of a higher version are therefore never
                // consumed for a lower one, which keeps headerOffset correct.
                uint scatterOffset = 0;
                if (CodeDirCompatibilityVersion >= CodeDirectoryVersion.CS_SUPPORTSSCATTER)
                {
                    // Introduced in version 0x20100
                    scatterOffset = IosUtil.GetUInt32(reader.ReadBytes(4));
                    logger.Trace(() => "scatterOffset: 0x" + scatterOffset.ToString("x"));
                }

                uint teamOffset = 0;
                if (CodeDirCompatibilityVersion >= CodeDirectoryVersion.CS_SUPPORTSTEAMID)
                {
                    // Introduced in version 0x20200
                    teamOffset = IosUtil.GetUInt32(reader.ReadBytes(4));
                    logger.Trace(() => "teamOffset: 0x" + teamOffset.ToString("x"));
                }

                ulong codeLimit64 = 0;
                if (CodeDirCompatibilityVersion >= CodeDirectoryVersion.CS_SUPPORTSCODELIMIT64)
                {
                    // Introduced in version 0x20300
                    var spare3 = IosUtil.GetUInt32(reader.ReadBytes(4));
                    logger.Trace(() => "spare3: " + spare3.ToString());
                    if (spare3 != 0)
                    {
                        // May not work correctly if spare3 is not 0.
                        logger.Warn(() => "CodeDirectory: spare3 is not 0, there could be something wrong with encoded CodeDirectory version");
                    }
                    codeLimit64 = IosUtil.GetUInt64(reader.ReadBytes(8));
                    logger.Trace(() => "codeLimit64: 0x" + codeLimit64.ToString("x"));
                }

                if (CodeDirCompatibilityVersion >= CodeDirectoryVersion.CS_SUPPORTSEXECSEG)
                {
                    // Introduced in version 0x20400
                    execSegBase = IosUtil.GetUInt64(reader.ReadBytes(8));
                    logger.Trace(() => "execSegBase: 0x" + execSegBase.ToString("x"));
                    execSegLimit = IosUtil.GetUInt64(reader.ReadBytes(8));
                    logger.Trace(() => "execSegLimit: 0x" + execSegLimit.ToString("x"));
                    execSegFlags = IosUtil.GetUInt64(reader.ReadBytes(8));
                    logger.Trace(() => "execSegFlags: 0x" + execSegFlags.ToString("x"));
                }

                if (CodeDirCompatibilityVersion >= CodeDirectoryVersion.CS_SUPPORTSRUNTIME)
                {
                    // We have only 'newer' versions of iOS, so let's warn if something will go wrong
                    logger.Warn(() => "CodeDirectory: Ranorex did not test versions higher than 0x" + ((uint)CodeDirectoryVersion.CS_SUPPORTSRUNTIME).ToString("x"));
                    // Introduced in version 0x20500
                    var runtime = IosUtil.GetUInt32(reader.ReadBytes(4));
                    logger.Trace(() => "runtime: " + runtime.ToString());

                    // Introduced in version 0x20500
                    var preEncryptOffset = IosUtil.GetUInt32(reader.ReadBytes(4));
                    logger.Trace(() => "preEncryptOffset: 0x" + preEncryptOffset.ToString("x"));
                }

                if (CodeDirCompatibilityVersion >= CodeDirectoryVersion.CS_SUPPORTSLINKAGE)
                {
                    // Introduced in version 0x20600
                    byte linkageHashType = reader.ReadByte();
                    logger.Trace(() => "linkageHashType: " + linkageHashType.ToString());
                    byte linkageTruncated = reader.ReadByte();
                    logger.Trace(() => "linkageTruncated: " + linkageTruncated.ToString());
                    var spare4 = IosUtil.GetUInt16(reader.ReadBytes(2));
                    logger.Trace(() => "spare4: " + spare4.ToString());
                    if (spare4 != 0)
                    {
                        // May not work correctly if spare4 is not 0.
                        logger.Warn(() => "CodeDirectory: spare4 is not 0, there could be something wrong with encoded CodeDirectory version");
                    }

                    // Introduced in version 0x20600
                    var linkageOffset = IosUtil.GetUInt32(reader.ReadBytes(4));
                    logger.Trace(() => "linkageOffset: 0x" + linkageOffset.ToString("x"));
                    var linkageSize = IosUtil.GetUInt32(reader.ReadBytes(4));
                    logger.Trace(() => "linkageSize: " + linkageSize.ToString());
                }

                // Remember the header offset relative to CodeDirectory beginning to calculate a new header when we replace developer signature with our signature.
                headerOffset = (uint)(reader.BaseStream.Position - cdPos);
                logger.Trace(() => "headerOffset: " + headerOffset);

                // These three helpers each move the stream position themselves, so their order
                // does not matter. They must run before the using block disposes the reader.
                GetHashInfo(reader, cdPos + hashOffset);
                GetBundleId(reader, cdPos + bundleIdOffset);
                // A zero offset, which is always the case below CS_SUPPORTSTEAMID, leaves TeamId
                // null.
                if (teamOffset != 0)
                {
                    GetTeamId(reader, cdPos + teamOffset);
                }
            } // using
        }

        /// <summary>
        /// Gets info about hashes from CodeDirectory CMS section. 
        /// </summary>
        /// <param name="reader">Input reader.</param>
        /// <param name="hashOffset">Distance between 'codedir' initial position and hashes array beginning.</param>
        private void GetHashInfo(BinaryReader reader, long hashOffset)
        {
            // Special slots are stored at negative indices before the hash array, so this reads
            // the single slot immediately preceding hashOffset. Example: hashOffset 0x1000 with
            // hashSize 32 reads 32 bytes starting at 0xFE0.
            var hashStartIndex = hashOffset - hashSize;
            logger.Trace(() => "the last special slot index: 0x" + hashStartIndex.ToString("x"));

            reader.BaseStream.Position = hashStartIndex;
            var hash = reader.ReadBytes(hashSize);

            // SHA-256 is chosen only when both the size is 32 and the type is 2. Any other
            // combination, such as hashSize 20, falls back to SHA-1 for the whole-array digest,
            // the ranged digest and the digest name.
            var shaUsed256 = hashSize == 32 && hashType == 0x02;

            Func<byte[], byte[]> hashDelegate = shaUsed256 ?
                        (Func<byte[], byte[]>)IosUtil.GetSHA256Digest : IosUtil.GetSHA1Digest;

            Func<byte[], int, int, byte[]> hashPartDelegate = shaUsed256 ?
                        (Func<byte[], int, int, byte[]>)IosUtil.GetSHA256Digest : IosUtil.GetSHA1Digest;

            var digestName = shaUsed256 ? DigestSha256 : DigestSha1;

            HashInfo = new HashInfo(hashSize, hashType, hashDelegate, hashPartDelegate, digestName, hash);
        }

        /// <summary>
        /// Reads bytes from the given absolute position up to, but not including, the first zero
        /// byte, then decodes them as UTF-8. The team id is read the same way below.
        /// </summary>
        private void GetBundleId(BinaryReader reader, long bundleIdStartIndex)
        {
            logger.Trace(() => "bundleIdStartIndex: 0x" + bundleIdStartIndex.ToString("x"));

            reader.BaseStream.Position = bundleIdStartIndex;
            var bundleIdAsLst = new List<byte>();
            byte @byte;
            while ((@byte = reader.ReadByte()) != 0)
            {
                bundleIdAsLst.Add(@byte);
            }

            BundleId = System.Text.Encoding.UTF8.GetString(bundleIdAsLst.ToArray());
            logger.Trace(() => "BundleId: " + BundleId);
        }

        private void GetTeamId(BinaryReader reader, long teamIdStartIndex)
        {
            logger.Trace(() => "teamIdStartIndex: 0x" + teamIdStartIndex.ToString("x"));

            reader.BaseStream.Position = teamIdStartIndex;
            var teamIdAsList = new List<byte>();
            byte @byte;
            while ((@byte = reader.ReadByte()) != 0)
            {
                teamIdAsList.Add(@byte);
            }

            TeamId = System.Text.Encoding.UTF8.GetString(teamIdAsList.ToArray());
            logger.Trace(() => "TeamId: " + TeamId);
        }

        /// <summary>
        /// Prepares developer code directory data with our own code with extracted developer's data.
        /// </summary>
        private byte[] PrepareData(string teamId, uint startCodeSignature, IDictionary<SigningSlot, byte[]> blobs)
        {
            // The encoded bundle id keeps the parsed value. Its length includes one extra byte for
            // the terminator written after it.
            var bundleIdData = System.Text.Encoding.UTF8.GetBytes(BundleId);
            var bundleIdDataLength = bundleIdData.Length + 1; // + '/0'

            // Prefers TeamId, which EncodeData has just set from the argument. A team id is only
            // reserved in the layout for versions at or above CS_SUPPORTSTEAMID.
            var teamIdBytes = string.IsNullOrEmpty(TeamId) ? System.Text.Encoding.UTF8.GetBytes(teamId) : System.Text.Encoding.UTF8.GetBytes(TeamId);
            uint teamIdDataLength = 0;
            if (CodeDirCompatibilityVersion >= CodeDirectoryVersion.CS_SUPPORTSTEAMID)
            {
                teamIdDataLength = (uint)(teamIdBytes.Length + 1);  // + '/0'
            }

            // Layout: header, bundle id plus terminator, team id plus terminator, seven special
            // slots, then the code hashes. Example: header 88, bundle id "com.x.app" (9+1), team
            // id of 10 chars (10+1) and hashSize 32 give 88 + 10 + 11 + 224 = 333.
            uint newHashesOffset = headerOffset +
                (uint)bundleIdDataLength +
                teamIdDataLength +
                SpecialSlotsSupportNb * hashSize;

            var pageSizeBytes = (uint)1 << pageSize;
            // Rounds up to whole pages. Example: pageSize 12 gives 4096 bytes; a
            // startCodeSignature of 10000 gives (10000 + 4095) / 4096 = 3 code slots.
            var codeSlotCount = ((startCodeSignature + pageSizeBytes - 1) / pageSizeBytes);

            // The declared length includes the code-slot hashes (333 + 3 × 32 = 429 in the
            // example). The buffer built here, however, ends at newHashesOffset, as the check at
            // the end confirms.
            uint size = newHashesOffset + codeSlotCount * hashSize;

            using (var s = new MemoryStream())
            using (var writer = new BinaryWriter(s))
            {
                writer.Write(IosUtil.GetBytesFromUInt(MachODefines.MAGIC_CODEDIRECTORY, false)); // CodeDirectory magic
                writer.Write(IosUtil.GetBytesFromUInt(size, false));
                writer.Write(IosUtil.GetBytesFromUInt((uint)CodeDirCompatibilityVersion, false));
                writer.Write(IosUtil.GetBytesFromUInt(CodeDirFlags, false));
                writer.Write(IosUtil.GetBytesFromUInt(newHashesOffset, false)); // Hash offset
                // The bundle id is placed directly after the header, so its offset equals
                // headerOffset.
                writer.Write(IosUtil.GetBytesFromUInt(headerOffset, false)); // Bundle Ident offset
                writer.Write(IosUtil.GetBytesFromUInt(SpecialSlotsSupportNb, false));
                writer.Write(IosUtil.GetBytesFromUInt(codeSlotCount, false));
                writer.Write(IosUtil.GetBytesFromUInt(startCodeSignature, false));
                writer.Write(hashSize);
                writer.Write(hashType);
                // The platform byte is written as zero rather than the parsed value.
                writer.Write(unusedZero);
                writer.Write(pageSize);

                writer.Write(IosUtil.GetZeros(4)); // spare2

                // The optional blocks mirror the reading order in LoadData under the same version
                // tests, so the header written here has the same length as the one parsed.
                if (CodeDirCompatibilityVersion >= CodeDirectoryVersion.CS_SUPPORTSSCATTER)
                {
                    writer.Write(IosUtil.GetZeros(4)); // scatterOffset
                }

                if (CodeDirCompatibilityVersion >= CodeDirectoryVersion.CS_SUPPORTSTEAMID)
                {
                    // The team id follows the bundle id and its terminator.
                    var teamIdOffset = headerOffset + (uint)bundleIdDataLength;
                    writer.Write(IosUtil.GetBytesFromUInt(teamIdOffset, false));
                }

                if (CodeDirCompatibilityVersion >= CodeDirectoryVersion.CS_SUPPORTSCODELIMIT64)
                {
                    writer.Write(IosUtil.GetZeros(4));
                    writer.Write(IosUtil.GetZeros(8));
                }

                if (CodeDirCompatibilityVersion >= CodeDirectoryVersion.CS_SUPPORTSEXECSEG)
                {
                    // Introduced in version 0x20400
                    writer.Write(IosUtil.GetBytesFromULong(execSegBase, false));
                    writer.Write(IosUtil.GetBytesFromULong(execSegLimit, false));
                    writer.Write(IosUtil.GetBytesFromULong(execSegFlags, false));
                }

                if (CodeDirCompatibilityVersion >= CodeDirectoryVersion.CS_SUPPORTSRUNTIME)
                {
                    writer.Write(IosUtil.GetZeros(4)); // runtime
                    writer.Write(IosUtil.GetZeros(4)); // preEncryptOffset
                }

                if (CodeDirCompatibilityVersion >= CodeDirectoryVersion.CS_SUPPORTSLINKAGE)
                {
                    writer.Write(IosUtil.GetZeros(1)); // linkageHashType
                    writer.Write(IosUtil.GetZeros(1)); // linkageTruncated
                    writer.Write(IosUtil.GetZeros(2)); // spare4
                    writer.Write(IosUtil.GetZeros(4)); // linkageOffset
                    writer.Write(IosUtil.GetZeros(4)); // linkagesize 
                }

                // This only logs on a mismatch; the buffer is still returned.
                if (writer.BaseStream.Length != headerOffset)
                {
                    logger.Error(() => "Error in CodeDirectory headerOffset: " + writer.BaseStream.Length + ", expected value " + headerOffset);
                }

                // In the developer's bundlerid will be stored according to offset of the beginning of dirheader and header offset
                //  (i.e. dirheader_offset + header_offset).
                writer.Write(IosUtil.GetBytes(bundleIdData, true));
                writer.Write(unusedZero);

                if (teamIdDataLength > 0)
                {
                    writer.Write(IosUtil.GetBytes(teamIdBytes, true));
                    writer.Write(unusedZero);
                }

                // Special slots are written from the highest index down to the lowest, because
                // slot n sits at hashOffset minus n × hashSize. A missing blob is recorded as an
                // all-zero hash of hashSize bytes.
                if (blobs.ContainsKey(SigningSlot.cdEntitlementDERSlot))
                {
                    var cdEntitlementsHashDer = HashInfo.HashFunction(blobs[SigningSlot.cdEntitlementDERSlot]);
                    writer.Write(cdEntitlementsHashDer);
                }
                else
                {
                    writer.Write(IosUtil.GetZeros(hashSize));
                }

                writer.Write(IosUtil.GetZeros(hashSize)); // app-specific slot


                if (blobs.ContainsKey(SigningSlot.cdEntitlementSlot))
                {
                    var cdEntitlementsHash = HashInfo.HashFunction(blobs[SigningSlot.cdEntitlementSlot]);
                    writer.Write(cdEntitlementsHash);
                }
                else
                {
                    writer.Write(IosUtil.GetZeros(hashSize));
                }

                writer.Write(IosUtil.GetZeros(hashSize)); // cms (not used)

                if (blobs.ContainsKey(SigningSlot.cdResourceDirSlot))
                {
                    var cdResourceDirSlotData = blobs[SigningSlot.cdResourceDirSlot];
                    writer.Write(HashInfo.HashFunction(cdResourceDirSlotData));
                }
                else
                {
                    writer.Write(IosUtil.GetZeros(hashSize)); // resource dir slot
                }

                if (blobs.ContainsKey(SigningSlot.cdRequirementsSlot))
                {
                    var cdRequirementsSlotData = blobs[SigningSlot.cdRequirementsSlot];
                    writer.Write(HashInfo.HashFunction(cdRequirementsSlotData));
                }
                else
                {
                    writer.Write(IosUtil.GetZeros(hashSize));
                }

                // This is the last special slot written, so it lies directly before
                // newHashesOffset.
                if (blobs.ContainsKey(SigningSlot.cdInfoSlot))
                {
                    var cdInfoSlotData = blobs[SigningSlot.cdInfoSlot];
                    writer.Write(HashInfo.HashFunction(cdInfoSlotData));
                }
                else
                {
                    writer.Write(IosUtil.GetZeros(hashSize));
                }

                if (writer.BaseStream.Length != newHashesOffset)
                {
                    logger.Error(() => "Error in CodeDirectory hashOffset: " + writer.BaseStream.Length + "" +
                    ", expected value " + newHashesOffset);
                }
                return s.ToArray();
            } // for memory stream
        }
    }
}
